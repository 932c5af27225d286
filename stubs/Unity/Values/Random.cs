// Stand-in for the Unity engine: UnityEngine.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        // A point picked uniformly inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                lock (Source)
                {
                    while (true)
                    {
                        float x = (float)(Source.NextDouble() * 2.0 - 1.0);
                        float y = (float)(Source.NextDouble() * 2.0 - 1.0);
                        float z = (float)(Source.NextDouble() * 2.0 - 1.0);
                        if (x * x + y * y + z * z <= 1f) return new Vector3(x, y, z);
                    }
                }
            }
        }
    }
}
