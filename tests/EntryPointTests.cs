using UnityEngine;
using Xunit;

public class EntryPointTests : EngineTest
{
    // Built as BundleEntryPoint builds it.
    private static EntryPoint NewEntryPoint() => new EntryPoint(BundleInfo.EntryPoint, "OVERRIDE_BUNDLE_ENTRYPOINT", "entrypoint-", "latest", Game.IsRelease);

    [Fact]
    public void OverrideRules()
    {
        var entryPoint = NewEntryPoint();
        Assert.False(entryPoint.IsOverrideEntryPoint);
        Assert.Equal(Game.IsRelease ? BundleInfo.EntryPoint : "alpha", entryPoint.GetEntryPoint());

        entryPoint.SetEntryPoint(3);
        Assert.Equal("entrypoint-3", entryPoint.GetEntryPoint());
        Assert.Equal("entrypoint-3", NewEntryPoint().GetEntryPoint());

        entryPoint.SetEntryPoint(0);
        Assert.Equal("latest", entryPoint.GetEntryPoint());

        entryPoint.SetEntryPoint(-1);
        Assert.False(entryPoint.IsOverrideEntryPoint);
        Assert.Equal(Game.IsRelease ? BundleInfo.EntryPoint : "alpha", entryPoint.GetEntryPoint());
    }
}
