// Stand-in for the Unity engine: the asset bundle download cache (the local bundle folder caches nothing).
namespace UnityEngine
{
    public sealed class Caching
    {
        public static bool ready => true;

        public static bool ClearCache() => true;
    }
}
