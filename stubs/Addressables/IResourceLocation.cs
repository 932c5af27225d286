// Stand-in for the Unity Addressables package: resource locations (UnityEngine.ResourceManagement.ResourceLocations).
using System;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string InternalId { get; }
        string PrimaryKey { get; }
        Type ResourceType { get; }
    }
}
