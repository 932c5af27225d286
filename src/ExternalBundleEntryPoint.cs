/*
 * Second resolver with a separate override key, so both can be overridden independently.
 */
using UnityEngine;

public static class ExternalBundleEntryPoint
{
	public static readonly EntryPoint entryPoint = new EntryPoint(BundleInfo.ExternalEntryPoint, "OVERRIDE_EXTERNAL_BUNDLE_ENTRYPOINT", "entrypoint-", "latest", Game.IsRelease);
}
