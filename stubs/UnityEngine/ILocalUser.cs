// Stand-in for the Unity engine's social platform user (Unity cannot be had here).
namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The player signed in to a game service.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}
