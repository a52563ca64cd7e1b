using Xunit;

public class ModuleTests
{
    [Fact]
    public void HitHanteiHitsOnOverlapButNotOnTouchingEdges()
    {
        Assert.Equal(1, Module.HitHantei(0, 0, 10, 10, 5, 5, 10, 10));
        Assert.Equal(0, Module.HitHantei(0, 0, 10, 10, 10, 0, 10, 10));
        Assert.Equal(0, Module.HitHantei(0, 0, 10, 10, 0, 10, 10, 10));
    }

    [Fact]
    public void HanekaeriMirrorsAboutTheSurfaceAndWrapsAt360()
    {
        Assert.Equal(315, Module.Hanekaeri(45, 180));
        Assert.Equal(240, Module.Hanekaeri(300, 90));
        Assert.Equal(80, Module.Hanekaeri(100, 270));
    }
}
