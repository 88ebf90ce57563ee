using UnityEngine;
using Xunit;

/// <summary>The game's own helpers and parts that the jobs rest on: glyph bounds, mass from size, the bomb's fuse.</summary>
public class GameRulesTests : GameTest
{
    [Fact]
    public void GlyphBoundsAreFoundByAlpha()
    {
        // A 32 px cell in the lower left of a 64 px texture, with a glyph drawn from (10,8) to (20,24).
        Texture2D texture = new Texture2D(64, 64);
        for (int y = 0; y < 64; y++)
            for (int x = 0; x < 64; x++)
                texture.SetPixel(x, y, new Color(1, 1, 1, x >= 10 && x < 20 && y >= 8 && y < 24 ? 1 : 0));
        Vector2 min = Vector2.zero, max = Vector2.zero, minIndent = Vector2.zero, maxIndent = Vector2.zero;
        Utils.getBorderByAlpha(texture, new Vector2(0, 0), new Vector2(0.5f, 0.5f), ref min, ref max, 3, 3, ref minIndent, ref maxIndent);

        Assert.Equal(new Vector2(7, 5), min);
        Assert.Equal(new Vector2(23, 27), max);
        Assert.Equal(new Vector2(7, 5), minIndent);
        Assert.Equal(new Vector2(9, 5), maxIndent);
    }

    [Fact]
    public void AFlatMeshTakesMassOnlyFromTheSidesItHas()
    {
        // A 1x1 quad stretched to 2 on x: the mass of 1 doubles, the flat z adds nothing.
        GameObject go = new GameObject("flat");
        Gui.Quad(go, 1, 1);
        go.AddComponent<Rigidbody>().mass = 1;
        go.transform.localScale = new Vector3(2, 1, 1);
        go.AddComponent<DependingMassFromSize>().init();
        Assert.Equal(2, go.rigidbody.mass);
    }

    [Fact]
    public void AFuseDisabledAfterItWasReadyRunsAgainWhenEnabled()
    {
        BombExplosionController fuse = new GameObject("fuse").AddComponent<BombExplosionController>();
        fuse.m_immediatelyExplode = true;
        fuse.enable();
        Frames(1);
        Assert.True(fuse.isReady());
        fuse.disable();
        fuse.enable();
        Frames(1);
        Assert.True(fuse.isReady());
    }
}
