/// <summary>
/// Holds two bundle entry point names as fixed constants.
/// </summary>
public static class BundleInfo
{
	public static readonly string EntryPoint = "entrypoint-16";
	public static readonly string ExternalEntryPoint = "entrypoint-11";
}
