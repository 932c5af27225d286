/*
 * Shared entry point resolver for bundles, with its own override key.
 */
using UnityEngine;

public static class BundleEntryPoint
{
    public static readonly EntryPoint entryPoint = new EntryPoint(BundleInfo.EntryPoint, "OVERRIDE_BUNDLE_ENTRYPOINT", "entrypoint-", "latest", Game.IsRelease);
}
