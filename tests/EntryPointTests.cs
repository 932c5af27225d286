/*
 * Checks the override rules on the shared BundleEntryPoint: a positive number gives entrypoint-N
 * and zero gives latest. A negative number removes the override, so the release or alpha default
 * returns.
 */
using Xunit;

public class EntryPointTests : EngineTest
{
    [Fact]
    public void OverrideRules()
    {
        var entryPoint = BundleEntryPoint.entryPoint;
        var plain = Game.IsRelease ? BundleInfo.EntryPoint : "alpha";
        Assert.False(entryPoint.IsOverrideEntryPoint);
        Assert.Equal(plain, entryPoint.GetEntryPoint());

        entryPoint.SetEntryPoint(3);
        Assert.Equal("entrypoint-3", entryPoint.GetEntryPoint());

        entryPoint.SetEntryPoint(0);
        Assert.Equal("latest", entryPoint.GetEntryPoint());

        entryPoint.SetEntryPoint(-1);
        Assert.False(entryPoint.IsOverrideEntryPoint);
        Assert.Equal(plain, entryPoint.GetEntryPoint());
    }
}
