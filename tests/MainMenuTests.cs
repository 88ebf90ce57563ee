/*
 * Starts the menu scene through Program and the simulated Engine, then checks what its managers
 * build and how the option, reset, credits, share and play buttons respond. It also checks how
 * TextArea lays glyphs into a font's shared mesh. Clicks at screen coordinates go through Do or
 * Program.Command, and frame counts give animations time to finish before the assertions. Two
 * tests end one run with Engine.Reset and start another on the same prefs file to read saved
 * values back. The share test swaps Engine.Out for a StringWriter to capture the opened links and
 * restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu as the example starts it: its builders, its input commands, its printer.</summary>
public class MainMenuTests : GameTest
{
    /// <summary>
    /// One frame after loading is enough for the managers' init while the logo is still up; tests
    /// that need the buttons wait 100 more frames.
    /// </summary>
    static void Start(bool free = false)
    {
        Program.Register(free);
        Engine.LoadScene(Persistent.Menu);
        Frames(1);
    }

    /// <summary>
    /// Returns the Button component behind a named element, which holds the slider value and the
    /// sign flag.
    /// </summary>
    static Button Slider(string name) { return GuiManager.getInstance().getElement(name).m_buttonComponent; }

    [Fact]
    public void MenuComesUpThroughInitialiserAndShowsTheLogoOnTheFirstStartOnly()
    {
        Start();
        // Each manager ran its init in Initialiser's order: the fonts sit under GuiManager's pivot,
        // the texts are built from the font with LanguageManager's values, the packs are made, the
        // saved volumes are on the sliders.
        Assert.Single(GameObject.FindGameObjectsWithTag("SingleLoad"));
        // The font objects are parented under GuiManager's pivot, so FontManager must have run
        // after GuiManager.
        Assert.Equal(GuiManager.getInstance().m_guiCorePivot.transform, FontManager.getInstance().getGameObjectFont("font_eng").transform.parent);
        TextArea title = GuiManager.getInstance().getTextArea("text_option");
        Assert.Equal("Options", title.m_text);
        // At 6 vertices per glyph, "Options" gives 42.
        Assert.Equal(6 * "Options".Length, title.GetComponent<MeshFilter>().mesh.vertices.Length);
        // Three packs are built: village, city and forest.
        Assert.Equal(3, LevelSystem.getInstance().m_bundleLevels.Count);
        // With no saved volume yet, the music slider sits at 1.
        Assert.Equal(1, Slider("sbut_music").m_sliderValue);

        // The logo still holds the screen at frame 86 and is gone by frame 96, when the four menu
        // buttons appear with their commands.
        Assert.Contains("screen_logo", Shown());
        Assert.DoesNotContain("but_play", Shown());
        Frames(85);
        Assert.Contains("screen_logo", Shown());
        Frames(10);
        string menu = Shown();
        Assert.DoesNotContain("screen_logo", menu);
        foreach (string button in new[] { "but_play  button SELECT_SEASON", "but_options  button MENU_OPTION", "but_credits  button CREDITS_INFO", "but_vk  button SHARE_VK" })
            Assert.Contains(button, menu);

        // Back to the menu as the game goes back to it: the persistent objects stay, no logo.
        MainMenuInputListener first = MainMenuInputListener.getInstance();
        // Loading the menu again with LOAD_MAIN_MENU builds a new input listener but no second set
        // of SingleLoad objects, and the logo does not return.
        LevelSystem.getInstance().loadNotLevel(LevelSystem.State.LOAD_MAIN_MENU, 8.0f, false);
        Frames(40);
        Assert.NotEqual(first, MainMenuInputListener.getInstance());
        Assert.Single(GameObject.FindGameObjectsWithTag("SingleLoad"));
        Assert.DoesNotContain("screen_logo", Shown());
        Assert.Contains("but_play", Shown());
    }

    [Fact]
    public void OptionSlidersSetTheVolumesWhichAreSavedAndRestored()
    {
        Start();
        // After 100 frames the logo is gone; the click at 358,269 opens the panel titled Options.
        Frames(100);
        Do("click 358 269", 60);
        Assert.Contains("text_option  \"Options\"", Shown());
        Assert.Contains("but_back", Shown());

        // 576 is full volume and 480 gives 0.25, so the track spans 128 pixels starting at 448;
        // 400 lies past its left end and clamps the sound to 0.
        Do("drag 576 486 480 486", 0);
        Do("drag 576 384 400 384", 0);
        Assert.Equal(0.25f, SoundManager.getInstance().getMusicVolume(), 3);
        Assert.Equal(0, SoundManager.getInstance().getSoundVolume());
        // Only the slider at 0 shows its mute sign: sound at 0 has it and music at 0.25 does not.
        Assert.False(Slider("sbut_music").m_isEnabledSign);
        Assert.True(Slider("sbut_sound").m_isEnabledSign);
        Assert.Contains("sign_mute", Shown());

        // Once the game is paused, the music volume is already in PlayerPrefs, before any quit.
        Engine.Pause(true);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("music_volume", 1), 3);
        Do("click 82 707", 60);
        Assert.DoesNotContain("text_option", Shown());
        Assert.Contains("but_play", Shown());

        // The next start of the game.
        Engine.Reset();
        Engine.SetPrefsFile(m_prefsFile);
        Start();
        // The second run puts the saved 0.25 into both SoundManager and the slider, and the sound
        // slider's mute sign comes back.
        Assert.Equal(0.25f, SoundManager.getInstance().getMusicVolume(), 3);
        Assert.Equal(0.25f, Slider("sbut_music").m_sliderValue, 3);
        Assert.True(Slider("sbut_sound").m_isEnabledSign);
    }

    [Fact]
    public void ResetQuestionYesWipesProgressAndNoKeepsIt()
    {
        // Progress of earlier play: a level record, an achievement, the briefing.
        PlayerPrefs.SetString("village_level_02", Utils.ToBase64String("1500;3;1;0"));
        PlayerPrefs.SetInt("achiev_FastMan", 1);
        PlayerPrefs.SetInt("numBriefingComplete", 4);
        Start();
        Frames(100);
        Do("click 358 269", 60);
        // The click at 512,256 in the options panel opens the reset question, whose yes and no
        // buttons replace the reset button.
        Do("click 512 256", 45);
        Assert.Contains("text_reset1  \"Reset the game?\"", Shown());
        Assert.Contains("but_yes  button YES", Shown());
        Assert.DoesNotContain("but_reset_game", Shown());

        // The click at 614,307 answers no: the question closes, and the level record, the
        // achievement and the briefing count are all unchanged.
        Do("click 614 307", 45);
        Assert.Contains("but_reset_game", Shown());
        Assert.DoesNotContain("but_yes", Shown());
        LevelSystem.LevelInfo level = LevelSystem.getInstance().getBundle("village").m_levels[1];
        Assert.Equal(1500, level.m_highScore);
        Assert.True(ScoreSystem.getInstance().getAchievement("FastMan").isEarned());
        Assert.Equal(4, SaveSystem.getInstance().getNumBriefingComplete());

        // Asking again and answering yes at 410,307 zeroes the record in memory and in
        // PlayerPrefs, and writes the first village level back as "0;0;1;0", leaving it open.
        Do("click 512 256", 45);
        Do("click 410 307", 45);
        Assert.Equal(0, level.m_highScore + level.m_starCount + level.m_levelComplete);
        Assert.Equal("0;0;0;0", Utils.FromBase64String(PlayerPrefs.GetString("village_level_02", "")));
        Assert.Equal("0;0;1;0", Utils.FromBase64String(PlayerPrefs.GetString("village_level_01", "")));
        Assert.False(ScoreSystem.getInstance().getAchievement("FastMan").isEarned());
        Assert.Equal(0, PlayerPrefs.GetInt("numBriefingComplete", -1));
        Engine.Quit();
        // After Quit, the stored achievement flag also reads 0.
        Assert.Equal(0, PlayerPrefs.GetInt("achiev_FastMan", -1));
    }

    [Fact]
    public void CreditsFadeInAfterTheMenuMovesAwayAndBackFadesThemOut()
    {
        Start();
        Frames(100);
        GuiElement credits = GuiManager.getInstance().getElement("credits_info");
        // Twenty frames after the click the credits are still inactive while the menu moves away;
        // after 60 more they show with their back button.
        Do("click 666 269", 20);
        Assert.False(credits.gameObject.active);
        Frames(60);
        Assert.Contains("credits_1  \"Credits\"", Shown());
        Assert.Contains("but_back", Shown());
        Assert.DoesNotContain("but_play", Shown());

        Do("click 82 707", 10);
        // Back starts the credits' AlphaController toward invisible; after 60 frames the credits
        // are gone and the menu is back.
        Assert.Equal(AlphaController.State.TO_INVISIBLE, credits.GetComponent<AlphaController>().getState());
        Frames(60);
        Assert.DoesNotContain("credits_1", Shown());
        Assert.Contains("but_play", Shown());
    }

    [Fact]
    public void ShareAndFullVersionButtonsOpenTheirLinks()
    {
        // Both the Android platform and the free edition appear in the share link's query, which
        // the assertion matches in full.
        Engine.SetPlatform(RuntimePlatform.Android);
        Start(true);
        Frames(100);
        // OpenURL prints to Engine.Out, so the writer is swapped only around the two taps and
        // restored in finally, even if a tap throws.
        TextWriter console = Engine.Out;
        StringWriter printed = new StringWriter();
        Engine.Out = printed;
        try
        {
            // Per the assertions below, the tap at 184,61 opens the share link and the one at
            // 512,154 opens the full version.
            Program.Command("tap 184 61");
            Program.Command("tap 512 154");
        }
        finally { Engine.Out = console; }
        Assert.Contains("OpenURL: http://share.example/core/boomland_share.php?platform=android&version=free&socialtype=vk", printed.ToString());
        Assert.Contains("OpenURL: https://play.example/full-version", printed.ToString());
    }

    [Fact]
    public void PlayFadesToTheLocationScene()
    {
        Start();
        Frames(100);
        // Held, Play grows to its limit and stays pressed.
        Engine.SetMouse(new Vector3(512, 422, 0), true, false);
        Frames(1);
        Engine.SetMouse(new Vector3(512, 422, 0), false, false);
        Frames(60);
        Assert.True(GuiManager.getInstance().getElement("but_play").m_buttonComponent.isPressed());
        // The click then starts LOAD_LOCATION_MENU at once with the loading text shown, and 20
        // frames later the location is loaded.
        Program.Command("click 512 422");
        Assert.Equal(LevelSystem.State.LOAD_LOCATION_MENU, LevelSystem.getInstance().getState());
        Assert.Contains("text_loading  \"Loading...\"", Shown());
        Frames(20);
        Assert.Equal(Persistent.Location, Application.loadedLevelName);
    }

    [Fact]
    public void TextsBuiltInTheFontsSharedMeshKeepEachOthersPlace()
    {
        Start();
        Mesh mesh = FontManager.getInstance().getMeshFont("font_eng");
        // Each TextArea appends its glyphs to the font's one shared mesh: "Play" fills the first
        // vertices, and later texts land after them.
        TextArea first = Shared("Play", TextArea.Align.LEFT);
        Vector3[] built = mesh.vertices;
        Shared("Options", TextArea.Align.CENTER);
        // The centred text is centred on its own width.
        Vector3[] options = mesh.vertices[built.Length..];
        // Centred text spans -w/2 to w/2 around its origin, so its smallest x is minus its
        // largest.
        Assert.Equal(-options.Max(v => v.x), options.Min(v => v.x), 4);
        Shared("Exit", TextArea.Align.RIGHT);
        // Adding "Options" and "Exit" leaves Play's vertices exactly where they were.
        Assert.Equal(built, mesh.vertices[..built.Length]);

        // Built again with another text, the area's old glyphs no longer show.
        first.m_text = "Go";
        first.init();
        // Rebuilt with "Go", the area zeroes its old vertices and appends new ones, giving 6 * (4
        // + 7 + 4 + 2) = 102 vertices in all.
        Assert.All(mesh.vertices[..built.Length], v => Assert.Equal(Vector3.zero, v));
        Assert.Equal(6 * "PlayOptionsExitGo".Length, mesh.vertices.Length);
    }

    [Fact]
    public void AnElementPopsInAndOutWithTheDefaultScaleAnimation()
    {
        Start();
        GuiElement credits = GuiManager.getInstance().getElement("but_credits");
        Vector3 rest = credits.transform.localScale;
        // With no argument, startAnimScale pops the element in, and after 30 frames it is idle at
        // its resting scale; with false it shrinks out and its object ends inactive.
        credits.startAnimScale();
        Frames(30);
        Assert.Equal(GuiElement.ScaleState.UNACTIVE, credits.getScaleState());
        Assert.Equal(rest, credits.transform.localScale);
        credits.startAnimScale(false);
        Frames(30);
        Assert.False(credits.gameObject.active);
    }

    /// <summary>
    /// Makes a bare TextArea with only its text and alignment and builds it; the test reads the
    /// result in font_eng's shared mesh.
    /// </summary>
    static TextArea Shared(string text, TextArea.Align align)
    {
        TextArea t = new GameObject(text).AddComponent<TextArea>();
        t.m_text = text;
        t.m_align = align;
        t.init();
        return t;
    }
}
