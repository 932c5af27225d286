/// <summary>
/// Holds the build reference label that BuildReference shows beside the version.
/// </summary>
public static class BuildInfo
{
    public static readonly string BuildReference = "editor";
}
