/*
 * Plays levels, the finish scenes and the menu through Program and the simulated Engine, checking
 * pause, restart, next level, season selection and the differences of the free edition. Start
 * parks the mouse at the centre with the button up before loading. Win places a dynamite on
 * village level 6 and sets it off, and Finish waits for StateListener to reach LEVEL_FINISH.
 * AssertRestarted takes the current InputListener before waiting, because a reload shows as a new
 * listener together with LevelSystem back at INACTION. Tests that visit a second setup call
 * Engine.Reset between the two.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A level's own navigation (pause, restart, next level, seasons), the finish scene and the free edition.</summary>
public class NavigationTests : GameTest
{
    /// <summary>
    /// The mouse is placed at the centre with the button up before the scene loads, and 30 frames
    /// let the level settle.
    /// </summary>
    static void Start(string scene, bool free = false)
    {
        Program.Register(free);
        Engine.SetMouse(new Vector3(512, 384, 0), false, false);
        Engine.LoadScene(scene);
        Frames(30);
    }

    static GuiElement Element(string name) { return GuiManager.getInstance().getElement(name); }

    /// <summary>
    /// Steps the engine one frame at a time, at most 900, until the condition holds, then asserts
    /// it so that a timeout fails the test.
    /// </summary>
    static void Until(System.Func<bool> done)
    {
        for (int i = 0; i < 900 && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    /// <summary>Village level 6 ("ggg/gmg"): a dynamite above it, BOOM, and the finish window opens.</summary>
    static void Win()
    {
        // The click at 512,525 places the dynamite, and 10 frames later the click at 922,77
        // presses BOOM; Finish then waits for the blast to complete the level.
        Do("click 512 525", 10);
        Do("click 922 77", 0);
        Finish();
    }

    static void Finish()
    {
        // Waits for LEVEL_FINISH, confirms that DestructionSystem counts the level complete, and
        // gives the finish window 30 frames to open.
        Until(() => StateListener.getInstance().getState() == StateListener.State.LEVEL_FINISH);
        Assert.True(DestructionSystem.getInstance().isLevelComplete());
        Frames(30);
    }

    /// <summary>Waits for the level to load again, and finds it as it began.</summary>
    static void AssertRestarted(string level)
    {
        // The old listener is taken before the wait, because a reload is recognised by a different
        // InputListener together with LevelSystem at INACTION.
        InputListener old = InputListener.getInstance();
        Until(() => InputListener.getInstance() != old && LevelSystem.getInstance().getState() == LevelSystem.State.INACTION);
        Assert.Equal(level, Application.loadedLevelName);
        // A restarted level has its full stock, one of each bomb type with dynamite current and
        // none placed, a score of 0 and the play state.
        Assert.Contains("bombs in stock: DYNAMITE 1, BOMB 1, POWDER 1, current DYNAMITE; placed 0", Shown());
        Assert.Equal(0, ScoreSystem.getInstance().m_score);
        Assert.True(StateListener.getInstance().isPlay());
    }

    /// <summary>
    /// Finds the explosion's source while it plays or while it is muted, which is the state pause
    /// leaves it in; returns null when neither holds.
    /// </summary>
    static AudioSource Explosion()
    {
        foreach (AudioSource a in (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)))
            if (a.clip.name == "explosion" && (a.isPlaying || a.mute)) return a;
        return null;
    }

    [Fact]
    public void PauseGrowsTheMenuNearlyStopsTimeAndTheEffectsAndPlayGoesOn()
    {
        Start("village_level_06");
        Do("click 512 525", 10);
        Do("click 922 77", 5);
        // A press on BOOM while it is locked after the blast does not hold the GUI.
        Do("click 922 77", 5);
        // The click at 963,707 pauses: the menu scales up, time runs at 0.0001 rather than
        // stopping, and the explosion is muted and stopped.
        Do("click 963 707", 0);
        Assert.True(StateListener.getInstance().isPause());
        Assert.Equal(GuiElement.ScaleState.ACTIVE_POSITIVE, Element("menu_pause").getScaleState());
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.True(Explosion().mute && !Explosion().isPlaying);
        // After 30 frames the scale animation is done, and resume is the only play control left.
        Frames(30);
        Assert.Equal(GuiElement.ScaleState.UNACTIVE, Element("menu_pause").getScaleState());
        string shown = Shown();
        Assert.Contains("but_resume  button PLAY", shown);
        // The trailing newline in "button PAUSE\n" makes the match end exactly at PAUSE.
        foreach (string name in new[] { "but_boom", "button PAUSE\n", "but_restart", "button_" }) Assert.DoesNotContain(name, shown);

        // The pause option toggles its sign and its saved value.
        Do("click 640 486", 0);
        Assert.True(Element("but_pause_option").m_buttonComponent.m_isEnabledSign);
        Assert.Equal(1, PlayerPrefs.GetInt("pause_option_enabled", -1));
        Assert.Contains("sign_option", Shown());
        // A second click toggles back, saving 0 and hiding the sign.
        Do("click 640 486", 0);
        Assert.Equal(0, PlayerPrefs.GetInt("pause_option_enabled", -1));
        Assert.DoesNotContain("sign_option", Shown());

        // The click at 512,410 resumes: time scale returns to 1 and the explosion plays unmuted;
        // 30 frames later the pause menu is gone and the pause button is back.
        Do("click 512 410", 0);
        Assert.True(StateListener.getInstance().isPlay());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Explosion().isPlaying && !Explosion().mute);
        Frames(30);
        Assert.DoesNotContain("menu_pause", Shown());
        Assert.Contains("but_pause  button PAUSE", Shown());
    }

    [Fact]
    public void RestartReloadsTheLevelWithFullStockAndAnInGameRestartWaitsForPlay()
    {
        Start("village_level_06");
        // After a win the score is positive; restart at 512,230 in the finish window reloads the
        // level with a score of 0.
        Win();
        Assert.True(ScoreSystem.getInstance().m_score > 0);
        Do("click 512 230", 0);
        AssertRestarted("village_level_06");

        // Places a dynamite and pauses, then restarts from the pause menu with the click at
        // 512,333.
        Do("click 512 525", 10);
        Do("click 963 707", 30);
        Do("click 512 333", 0);
        AssertRestarted("village_level_06");

        // The music is being quieted (as the finish window does, here in half a second), so the
        // restart waits for it; the game is paused meanwhile, so it waits on until PLAY.
        Do("click 512 525", 10);
        SoundManager.getInstance().m_speedReductionVolume = 1.6f;
        SoundManager.getInstance().quietMusic(true);
        // The click at 901,707 asks for a restart while the music is quieting, and 963,707 pauses
        // at once. After 60 frames the music state is DISABLED, yet no load has started: the state
        // is INACTION and the dynamite is still spent.
        Do("click 901 707", 0);
        Do("click 963 707", 60);
        Assert.Equal(SoundManager.StateMuteMusic.DISABLED, SoundManager.getInstance().getStateMuteMusic());
        Assert.Equal(LevelSystem.State.INACTION, LevelSystem.getInstance().getState());
        Assert.Contains("DYNAMITE 0", Shown());
        // Only resuming lets the waiting restart go ahead.
        Do("click 512 410", 0);
        AssertRestarted("village_level_06");
    }

    [Fact]
    public void NextLevelGoesOnAcrossPacksWithItsCaptionAndAfterTheLastToTheFinishScene()
    {
        Start("village_level_06");
        Win();
        // The click at 640,230 goes to the next level; during LOAD_NEXT_LEVEL the caption reads
        // Level 7, the first city level counted on from village's six.
        Do("click 640 230", 0);
        Until(() => LevelSystem.getInstance().getState() == LevelSystem.State.LOAD_NEXT_LEVEL);
        Assert.Equal("Level 7", Gui.Glyphs(Element("text_level").renderer));
        Until(() => LevelSystem.getInstance().getState() == LevelSystem.State.INACTION);
        Assert.Equal("city_level_01", Application.loadedLevelName);
        Assert.Equal("city_level_01", LevelSystem.getInstance().getCurrentLevelInfo().m_name);
        // city_level_01 starts with two dynamites.
        Assert.Contains("bombs in stock: DYNAMITE 2", Shown());

        // The free edition's last level, forest level 3 ("bob/.m."): two dynamites and the powder.
        Engine.Reset();
        // Starts the free edition on forest level 3; the three clicks place the charges and 922,77
        // sets them off.
        Start("forest_level_03", true);
        Do("click 360 530", 30);
        Do("click 360 500", 60);
        Do("click 420 560", 30);
        Do("click 922 77", 0);
        Finish();
        // There is no level after the free edition's last one, so next level loads the free finish
        // scene.
        Do("click 640 230", 0);
        Until(() => LevelSystem.getInstance().getState() == LevelSystem.State.LOADING_LEVEL);
        Assert.Equal(Persistent.FinishFree, Application.loadedLevelName);
    }

    [Fact]
    public void SelectSeasonFadesToTheLocationFromThePauseMenuOrTheFinishWindow()
    {
        Start("village_level_06");
        // Pauses, then the click at 512,256 in the pause menu starts LOAD_LOCATION_MENU, and 60
        // frames later the location is loaded.
        Do("click 963 707", 30);
        Do("click 512 256", 10);
        Assert.Equal(LevelSystem.State.LOAD_LOCATION_MENU, LevelSystem.getInstance().getState());
        Frames(60);
        Assert.Equal(Persistent.Location, Application.loadedLevelName);

        Engine.Reset();
        Start("village_level_06");
        Win();
        // The click at 384,230 in the finish window also goes to the location; the wait ends once
        // it is loaded and LevelSystem is idle.
        Do("click 384 230", 0);
        Until(() => Application.loadedLevelName == Persistent.Location && LevelSystem.getInstance().getState() == LevelSystem.State.INACTION);
    }

    [Fact]
    public void TheFinishSceneShowsTheOverallScoreAndPlayGoesToTheMainMenu()
    {
        // Done levels of open packs count; forest is closed (its first level is locked).
        PlayerPrefs.SetString("village_level_01", Utils.ToBase64String("1200;2;1;0"));
        PlayerPrefs.SetString("village_level_02", Utils.ToBase64String("300;1;1;0"));
        PlayerPrefs.SetString("forest_level_03", Utils.ToBase64String("700;1;1;0"));
        // Only open packs count, so the total is 1200 + 300 = 1500 and forest's 700 is left out;
        // the paid finish scene has no GET_FULL button, and 512,256 goes to the menu.
        Start(Persistent.Finish);
        Assert.Contains("text_overall_score  \"1500\"", Shown());
        Assert.DoesNotContain("GET_FULL", Shown());
        Do("click 512 256", 60);
        Assert.Equal(Persistent.Menu, Application.loadedLevelName);

        Engine.Reset();
        // The click at 512,154 in the free finish scene prints the full-version link to
        // Engine.Out, which is captured only for that click.
        Start(Persistent.FinishFree, true);
        TextWriter out0 = Engine.Out;
        Engine.Out = new StringWriter();
        try { Do("click 512 154", 0); Assert.Contains("https://play.example/full-version", Engine.Out.ToString()); }
        finally { Engine.Out = out0; }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheFreeEditionDiffersWhereTheGameAsksAndThePaidShowsNoneOfIt(bool free)
    {
        // Both editions run the same checks: free has 3 city levels against 6, its own bundle
        // folder, an ad_service object, the free picture and the GET_FULL button.
        Start(Persistent.Menu, free);
        Frames(100);
        LevelSystem levels = LevelSystem.getInstance();
        Assert.Equal(free ? 3 : 6, levels.getBundle("city").m_levels.Count);
        Assert.Equal(free ? "bundles_free/" : "bundles/", levels.m_pathBundleFolder);
        Assert.Equal(free, System.Array.Exists((Transform[])Object.FindObjectsOfType(typeof(Transform)), t => t.name.StartsWith("ad_service")));
        Assert.Equal(free, Shown().Contains("pic_free"));
        Assert.Equal(free, Shown().Contains("but_appstore  button GET_FULL"));
        // The free achievement set: 9, without the 1000 bombs one.
        Assert.Equal(free ? 9 : 15, ScoreSystem.getInstance().m_achievementBehaviorList.Count);
        // m_exp1000BombsId is -1 exactly when the 1000-bombs achievement is absent.
        Assert.Equal(free, AchievementCreator.m_exp1000BombsId == -1);

        // The last level leads to the edition's finish scene.
        levels.findLevelInfo(free ? "forest_level_03" : "forest_level_06");
        // From the edition's last level there is no next LevelInfo, and nextLevel returns the name
        // of that edition's finish scene.
        Assert.Null(levels.getNextLevelInfo());
        Assert.Equal(free ? Persistent.FinishFree : Persistent.Finish, levels.nextLevel());

        // A level opened after another scene asks for a full-screen ad in the free edition; a restart does not.
        int before = AdController.Instance.calls.Count;
        // Index 2 is zero-based, so this opens village_level_03.
        levels.loadLevel("village", 2);
        Until(() => Application.loadedLevelName == "village_level_03" && levels.getState() == LevelSystem.State.INACTION);
        // The load itself hides the ad again (in both editions, as LevelSystem asks).
        Assert.Contains("Hide(3.5)", Calls(before));
        Assert.Equal(free, Calls(before).Contains("ShowAdFullscreen()"));
        before = AdController.Instance.calls.Count;
        // restartLevel reloads the same scene, and the ad calls made since the count taken before
        // it must include no full-screen ad.
        InputListener old = InputListener.getInstance();
        levels.restartLevel();
        Until(() => InputListener.getInstance() != old && levels.getState() == LevelSystem.State.INACTION);
        Assert.Equal("village_level_03", Application.loadedLevelName);
        Assert.DoesNotContain("ShowAdFullscreen()", Calls(before));
    }

    /// <summary>
    /// Returns the ad calls made since index from, as a copy of the tail of AdController's list.
    /// </summary>
    static System.Collections.Generic.List<string> Calls(int from) { return AdController.Instance.calls.GetRange(from, AdController.Instance.calls.Count - from); }
}
