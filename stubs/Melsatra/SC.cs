// Stand-in for the maker's framework Melsatra (not available): its service container, written
// from its callers.
using System;
using System.Collections.Generic;

namespace Melsatra
{
    /// <summary>
    /// Service container: one instance a registered type.
    /// </summary>
    public static class SC
    {
        private static readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        /// <summary>
        /// Registers the instance under T; a later registration of the same type replaces it.
        /// </summary>
        public static void RegisterSingleton<T>(T instance)
        {
            _singletons[typeof(T)] = instance;
        }

        /// <summary>
        /// Throws when nothing is registered under T.
        /// </summary>
        public static T Resolve<T>()
        {
            T instance;
            if (!TryResolve(out instance))
                throw new InvalidOperationException("No service registered for " + typeof(T).FullName);

            return instance;
        }

        /// <summary>
        /// Gives default(T) when nothing is registered under T.
        /// </summary>
        public static bool TryResolve<T>(out T instance)
        {
            object obj;
            if (_singletons.TryGetValue(typeof(T), out obj))
            {
                instance = (T)obj;
                return true;
            }

            instance = default(T);
            return false;
        }
    }
}
