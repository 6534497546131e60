using System;

namespace IXNETEC.Services
{
    /// <summary>
    /// Marks a UserService property whose getter loads its data; PreloadAsync reads each marked
    /// property once at start-up.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PreloadAttribute : Attribute
    {
    }
}
