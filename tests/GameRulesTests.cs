using UnityEngine;
using Xunit;

/// <summary>The game's own helpers that the jobs rest on: level names, saved records, glyph bounds, effect volumes.</summary>
public class GameRulesTests : GameTest
{
    [Fact]
    public void LevelNumberIsThePartAfterTheLastUnderscore()
    {
        Assert.Equal("07", Utils.getLeftToChar("village_level_07", "_"));
    }

    [Fact]
    public void LevelRecordSurvivesSaveAndRestore()
    {
        SaveSystem save = new GameObject("save").AddComponent<SaveSystem>();
        LevelSystem.LevelInfo done = new LevelSystem.LevelInfo { m_highScore = 1500, m_starCount = 3, m_levelComplete = 1 };
        save.saveLevel("city_level_02", done);

        LevelSystem.LevelInfo restored = new LevelSystem.LevelInfo();
        save.restoreLevel("city_level_02", ref restored);
        Assert.Equal(new[] { 1500, 3, 1 }, new[] { restored.m_highScore, restored.m_starCount, restored.m_levelComplete });

        LevelSystem.LevelInfo never = new LevelSystem.LevelInfo { m_levelComplete = 1 };
        save.restoreLevel("city_level_03", ref never);
        Assert.Equal(0, never.m_levelComplete);
    }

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
    public void SoundVolumeReachesAPlayingEffect()
    {
        SoundManager manager = new GameObject("sound").AddComponent<SoundManager>();
        manager.setSoundVolume(0.8f);
        GameObject block = new GameObject("block");
        block.AddComponent<AudioSource>().clip = new AudioClip("impact", 2);
        SoundSource effect = block.AddComponent<SoundSource>();
        effect.play();
        Assert.Equal(0.8f, effect.m_audioSource.volume);

        manager.setSoundVolume(0.25f);
        Assert.True(effect.m_audioSource.isPlaying);
        Assert.Equal(0.25f, effect.m_audioSource.volume);
    }

    [Fact]
    public void LevelSystemBuildsPacksWithRunningNumbersAndRestoresEachRecord()
    {
        SaveSystem save = new GameObject("save").AddComponent<SaveSystem>();
        save.saveLevel("village_level_01", new LevelSystem.LevelInfo { m_highScore = 900, m_starCount = 2, m_levelComplete = 1 });
        save.saveLevel("village_level_02", new LevelSystem.LevelInfo { m_levelComplete = 1 });
        save.saveLevel("forest_level_01", new LevelSystem.LevelInfo { m_levelComplete = 1 });
        Object.Destroy(save.gameObject);
        Frames(1);

        Program.Register(false);
        Engine.LoadScene(Persistent.Menu);
        Frames(1);

        var packs = LevelSystem.getInstance().m_bundleLevels;
        Assert.Equal(new[] { "village", "city", "forest" }, packs.ConvertAll(p => p.m_name).ToArray());
        LevelSystem.LevelInfo first = packs[0].m_levels[0], second = packs[0].m_levels[1], city = packs[1].m_levels[0];
        Assert.Equal(new object[] { "village_level_01", 1, 900, 2, 1 }, new object[] { first.m_name, first.m_count, first.m_highScore, first.m_starCount, first.m_levelComplete });
        Assert.Equal(1, second.m_levelComplete);
        Assert.Equal(0, packs[0].m_levels[2].m_levelComplete);
        Assert.Equal(packs[0].m_levels.Count + 1, city.m_count);
        Assert.Equal(new[] { true, false, true }, packs.ConvertAll(p => p.m_isOpened).ToArray());
        // An open pack marks the last level of the pack before it as done.
        Assert.Equal(1, packs[1].m_levels[packs[1].m_levels.Count - 1].m_levelComplete);
        Assert.Equal(0, city.m_levelComplete);
    }
}
