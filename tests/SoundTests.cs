using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Music and effects as the example builds them: the music of the menus and of each pack,
/// the volume sliders, the effects through SoundSource, the music under the finish jingle.</summary>
public class SoundTests : GameTest
{

    /// <summary>The sound line of `show`.</summary>
    static string Heard()
    {
        StringWriter w = new StringWriter();
        Gui.Show(w);
        string s = w.ToString();
        return s.Substring(s.IndexOf("sound:"));
    }

    /// <summary>The music object SoundManager plays: its source loops.</summary>
    static AudioSource Music()
    {
        foreach (AudioSource a in (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)))
            if (a.loop && a.isPlaying) return a;
        return null;
    }

    static AudioSource Effect(string clip)
    {
        foreach (AudioSource a in (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)))
            if (a.clip != null && a.clip.name == clip && (a.isPlaying || a.time > 0)) return a;
        return null;
    }

    /// <summary>Level 4 from its name: a dynamite over the middle glass, the bomb left of the rocks, BOOM.</summary>
    static void PlayLevelFour()
    {
        Program.Register(false);
        Engine.SetMouse(new Vector3(512, 384, 0), false, false);
        Engine.LoadScene("village_level_04");
        Frames(30);
        Do("click 512 470", 30);
        Do("click 952 332", 30);
        Do("click 300 422", 30);
        Do("click 922 77", 5);
    }

    /// <summary>Frames until the condition holds (at most the count), as the player waits.</summary>
    static void Until(System.Func<bool> done, int most)
    {
        for (int i = 0; i < most && !done(); i++) Frames(1);
        Assert.True(done());
    }

    [Fact]
    public void MenuMusicStartsAfterTheLogoAndAnotherPackChangesItWithAFade()
    {
        Program.Register(false);
        Engine.LoadScene(Persistent.Menu);
        Frames(85);
        Assert.Null(Music());
        Frames(10);
        AudioSource menu = Music();
        Assert.Equal("menu_music", menu.clip.name);
        Assert.True(menu.volume < 0.5f);
        Frames(60);
        Assert.Equal(1, menu.volume, 2);

        // The location shares the menu's music: it plays on.
        LevelSystem levels = LevelSystem.getInstance();
        levels.loadNotLevel(LevelSystem.State.LOAD_LOCATION_MENU);
        Until(() => Application.loadedLevelName == Persistent.Location, 120);
        Assert.Same(menu, Music());

        // A village level: the menu music fades out (CHANGE_CLIP), then the village music fades in.
        levels.loadLevel("village", 3);
        float lowest = 1;
        Until(() => { lowest = Mathf.Min(lowest, menu ? menu.volume : lowest); return Music().clip.name != "menu_music"; }, 200);
        Assert.True(lowest < 0.1f);
        Assert.Equal("village_level_04", Application.loadedLevelName);
        Assert.True(menu == null);
        AudioSource village = Music();
        Assert.Equal("village_music", village.clip.name);
        Assert.True(village.volume < 0.2f);
        Frames(60);
        Assert.Equal(1, village.volume, 2);

        // The next level of the same pack keeps it playing at full volume.
        levels.loadNextLevel();
        for (int i = 0; i < 150; i++)
        {
            Frames(1);
            Assert.Same(village, Music());
            Assert.Equal(1, village.volume, 2);
        }
        Assert.Equal("village_level_05", Application.loadedLevelName);

        // A level of another pack changes it again.
        levels.loadLevel("city", 0);
        Until(() => Music().clip.name != "village_music", 200);
        Assert.Equal("city_level_01", Application.loadedLevelName);
        Assert.Equal("city_music", Music().clip.name);
    }

    [Fact]
    public void SlidersSetTheVolumesOfThePlayingMusicAndEveryPlayingEffect()
    {
        Program.Register(false);
        Engine.LoadScene(Persistent.Menu);
        Frames(160);
        Do("click 358 269", 60);
        Do("drag 576 486 544 486", 0);
        Assert.Equal(0.75f, SoundManager.getInstance().getMusicVolume(), 2);
        Assert.Equal(0.75f, Music().volume, 2);
        Do("drag 544 486 448 486", 0);
        Assert.Contains("music volume 0.00, effects volume 1.00, playing snd_button at 1.00, playing menu_music at 0.00", Heard());
        Do("drag 448 486 544 486", 0);

        // In a level the pause menu has them too: the effects that play (paused) take the volume.
        LevelSystem.getInstance().loadLevel("village", 3);
        Until(() => Application.loadedLevelName == "village_level_04", 120);
        Frames(60);
        Do("click 512 470", 30);
        Do("click 952 332", 30);
        Do("click 300 422", 30);
        Do("click 922 77", 5);
        Do("click 963 707", 30);
        Assert.Contains("paused fracture at 1.00", Heard());
        Do("drag 576 128 448 128", 0);
        string muted = Heard();
        foreach (string clip in new[] { "fracture", "fuze", "explosion" }) Assert.Contains("paused " + clip + " at 0.00", muted);
        Assert.DoesNotContain("paused fracture at 1.00", muted);
        Do("drag 448 128 512 128", 0);
        Do("drag 544 179 480 179", 0);
        Do("click 512 410", 0);
        string heard = Heard();
        Assert.StartsWith("sound: music volume 0.25, effects volume 0.50", heard);
        foreach (string clip in new[] { "fracture", "fuze", "explosion" }) Assert.Contains("playing " + clip + " at 0.50", heard);
        Assert.Contains("playing village_music at 0.25", heard);
    }

    [Fact]
    public void EffectsPlayThroughSoundSourceAtTheEffectsVolumeAndPauseWithTheGame()
    {
        PlayerPrefs.SetFloat("sound_volume", 0.5f);
        PlayLevelFour();
        AudioSource explosion = Effect("explosion");
        Assert.True(explosion.isPlaying);

        Do("click 963 707", 0);
        Assert.Contains("playing snd_button at 0.50", Heard());
        Frames(30);
        float time = explosion.time;
        Assert.False(explosion.isPlaying);
        Assert.Contains("paused explosion at 0.50", Heard());
        Assert.Contains("playing village_music at 1.00", Heard());
        Do("click 512 410", 10);
        Assert.True(explosion.isPlaying);
        Assert.True(explosion.time > time);

        // Everything heard until the finish window's stars and jingle, with its volume.
        Dictionary<string, float> heard = new Dictionary<string, float>();
        for (int i = 0; i < 500; i++)
        {
            Frames(1);
            foreach (AudioSource a in (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)))
                if (a.isPlaying && !a.loop) heard[a.clip.name] = a.volume;
        }
        foreach (string clip in new[] { "explosion", "fuze", "fracture", "piece_impact", "star", "completed" })
        {
            Assert.True(heard.ContainsKey(clip), clip);
            Assert.Equal(0.5f, heard[clip]);
        }
    }

    [Theory]
    [InlineData("click 512 230", "village_level_04")]
    [InlineData("click 640 230", "village_level_05")]
    [InlineData("click 384 230", "location")]
    public void FinishWindowQuietsTheMusicUnderItsJingleAndTheLoadWaitsForTheMusic(string button, string next)
    {
        PlayLevelFour();
        AudioSource music = Music();
        Until(() => Effect("completed") != null, 600);
        Frames(45);
        Assert.Equal(0.2f, music.volume, 2);
        Assert.True(Effect("completed").isPlaying);

        Do(button, 0);
        Assert.Equal(SoundManager.StateMuteMusic.INCREASE, SoundManager.getInstance().getStateMuteMusic());
        // The load starts only once the music is back at full volume; the jingle fades away.
        LevelSystem levels = LevelSystem.getInstance();
        Until(() => levels.getState() != LevelSystem.State.INACTION, 60);
        Assert.Equal(1, music.volume, 2);
        Assert.Equal(SoundManager.StateMuteMusic.DISABLED, SoundManager.getInstance().getStateMuteMusic());
        Assert.Null(Effect("completed"));
        Until(() => Application.loadedLevelName == next, 200);
    }
}
