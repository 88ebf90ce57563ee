/*
 * Drives the location scene through Program's registration and Engine's simulated frames, checking
 * the season locks, the level grid and the loads that clicks start. Each test writes its saved
 * level records to PlayerPrefs before calling Start, so the scene finds them when it loads. The
 * helpers look up the lock, slot and star objects by name through GuiManager, while GameTest's Do
 * and Frames supply clicks and frame counts. The last test quits and resets the engine on the same
 * prefs file, so it reads its own saved progress back.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The location scene as the example starts it: LocationInputListener with LevelSystem.</summary>
public class LocationTests : GameTest
{
    /// <summary>
    /// Registers the game, where the flag picks the free edition, and loads the location; the 20
    /// frames let its opening run before the test inspects it.
    /// </summary>
    static void Start(bool free = false)
    {
        Program.Register(free);
        Engine.LoadScene(Persistent.Location);
        Frames(20);
    }

    /// <summary>
    /// Stores a level record in the base-64 form the game reads back. The plain value is
    /// semicolon-separated, with the high score first and the star count second, as the grid
    /// assertions show for "1200;2;1;0".
    /// </summary>
    static void Record(string level, string value) { PlayerPrefs.SetString(level, Utils.ToBase64String(value)); }

    /// <summary>
    /// The lock is the child named "lock" of the pack's element, and the tests read a pack as
    /// closed when that child's renderer is enabled.
    /// </summary>
    static GameObject Lock(string pack) { return Utils.getChildByName(GuiManager.getInstance().getElement(pack).gameObject, "lock"); }

    /// <summary>
    /// Slots sit under the element named pack + "_levels"; indexes 6 and 7 exist past a pack's six
    /// levels and stay hidden.
    /// </summary>
    static GuiElement Slot(string pack, int index) { return GuiManager.getInstance().getElement(pack + "_levels").m_children[index]; }

    /// <summary>
    /// A star or other child counts as shown when its renderer is enabled, not when its object is
    /// active.
    /// </summary>
    static bool Shows(GuiElement slot, string child) { return Utils.getChildByName(slot.gameObject, child).renderer.enabled; }

    [Fact]
    public void SeasonsShowTheirLockByProgressAndALockedOneOnlyPulses()
    {
        // An earlier run opened city's first level: city is open, and its previous pack counts as done.
        Record("city_level_01", "0;0;1;0");
        Start();
        Assert.False(Lock("village").renderer.enabled);
        Assert.False(Lock("city").renderer.enabled);
        Assert.True(Lock("forest").renderer.enabled);
        // The record opened city's first level, and the level the game marks complete as a result
        // is village's last one, index 5 of six.
        Assert.Equal(1, LevelSystem.getInstance().getBundle("village").m_levels[5].m_levelComplete);

        // Clicking the locked forest pack only pulses its lock: after 10 frames the lock is larger
        // than at rest, and the state stays INACTION, so no load starts.
        Vector3 rest = Lock("forest").transform.localScale;
        Do("click 819 384", 10);
        Assert.True(Lock("forest").transform.localScale.x > rest.x);
        Assert.Equal(LevelSystem.State.INACTION, LevelSystem.getInstance().getState());
        // Thirty more frames finish the ScaleController, which brings the lock back to exactly its
        // resting scale.
        Frames(30);
        Assert.Equal(ScaleController.State.END, Lock("forest").GetComponent<ScaleController>().getState());
        Assert.Equal(rest, Lock("forest").transform.localScale);
        // The season buttons are still up and no level grid has opened.
        Assert.Contains("forest  button SELECT_SEASON", Shown());
        Assert.DoesNotContain("SELECT_LEVEL", Shown());
    }

    [Fact]
    public void AnOpenSeasonSlidesInItsGridOfNumberedStarredLevels()
    {
        // Level 1 is done with 2 stars and level 2 is open but unplayed; levels 3 to 6 have no
        // record and stay closed.
        Record("village_level_01", "1200;2;1;0");
        Record("village_level_02", "0;0;1;0");
        Start();
        // Opening village hides the season buttons, and after 60 frames of slide-in the first slot
        // is a SELECT_LEVEL button at 205,486.
        Do("click 205 384", 60);
        Assert.DoesNotContain("SELECT_SEASON", Shown());
        Assert.Contains("at 205,486  0  button SELECT_LEVEL", Shown());
        // Numbers run on across packs: 6 levels a pack.
        Assert.Equal("1", Slot("village", 0).m_children[0].m_textAreaComponent.m_text);
        // City's first slot is 6 + 1 = 7, and forest's sixth is 2 * 6 + 6 = 18.
        Assert.Equal("7", Slot("city", 0).m_children[0].m_textAreaComponent.m_text);
        Assert.Equal("18", Slot("forest", 5).m_children[0].m_textAreaComponent.m_text);

        GuiElement first = Slot("village", 0), second = Slot("village", 1), third = Slot("village", 2);
        // Two stars means stars 1 and 2 show their active sprites and star 3 shows its inactive
        // one.
        Assert.True(Shows(first, "star02_active") && Shows(first, "star03_inactive"));
        Assert.False(Shows(first, "star03_active") || Shows(first, "star01_inactive"));
        // An open level with no stars shows only inactive stars, yet its enabled collider still
        // takes clicks.
        Assert.True(Shows(second, "star01_inactive") && second.collider.enabled);
        // A closed level is dimmed, with no button; the slots past the pack's 6 levels are hidden.
        Assert.False(third.renderer.enabled || third.collider.enabled);
        // The dimming is the alpha of the number child's material, set to 0.3.
        Assert.Equal(0.3f, third.m_children[0].renderer.material.color.a);
        Assert.False(Slot("village", 6).gameObject.active || Slot("village", 7).gameObject.active);

        // A click at 614,486 on the grid starts no load: the state stays INACTION and the location
        // stays loaded.
        Do("click 614 486", 20);
        Assert.Equal(LevelSystem.State.INACTION, LevelSystem.getInstance().getState());
        Assert.Equal(Persistent.Location, Application.loadedLevelName);
    }

    [Fact]
    public void AnOpenLevelFadesOutWithItsCaptionLoadsHoldsAndFadesIn()
    {
        Record("village_level_01", "1200;2;1;0");
        // Start(true) runs the free edition, whose extra hold after loading is what the later
        // steps measure.
        Start(true);
        Do("click 205 384", 60);
        // With zero frames after the click, the state is already LOAD_SELECTED_LEVEL and the
        // current level's count is 1.
        Do("click 205 486", 0);
        LevelSystem levels = LevelSystem.getInstance();
        Assert.Equal(LevelSystem.State.LOAD_SELECTED_LEVEL, levels.getState());
        Assert.Equal(1, levels.getCurrentLevelInfo().m_count);
        TextArea caption = GuiManager.getInstance().getTextArea("text_level");
        // Each glyph adds 6 vertices to the caption's mesh, so "Level 1" gives 6 * 7 = 42; this
        // checks the caption's length without reading its text.
        Assert.Equal(6 * "Level 1".Length, caption.GetComponent<MeshFilter>().mesh.vertices.Length);
        // The high-score text takes 1200 from the level's saved record.
        Assert.Contains("text_hs_value  \"1200\"", Shown());

        // Twenty frames cover the scene switch, and m_prevLevelName keeps the location as the
        // scene that was left.
        Frames(20);
        Assert.Equal("village_level_01", Application.loadedLevelName);
        Assert.Equal(Persistent.Location, levels.m_prevLevelName);
        Assert.Equal("village_level_01", levels.getCurrentLevelInfo().m_name);
        // The free edition holds the black screen 2 s of real time after the load.
        Frames(100);
        // After 100 more frames the load is still holding with the black screen shown; 40 frames
        // later it is done and the screen's object is inactive.
        Assert.Equal(LevelSystem.State.LOADING_LEVEL, levels.getState());
        Assert.Contains("black_screen", Shown());
        Frames(40);
        Assert.Equal(LevelSystem.State.INACTION, levels.getState());
        Assert.False(GuiManager.getInstance().getElement("black_screen").gameObject.active);
    }

    [Fact]
    public void BackGoesFromTheGridToTheSeasonsAndFromTheSeasonsToTheMenu()
    {
        // From the grid, back at 82,707 returns to the seasons after 60 frames: the season buttons
        // return, the level buttons are gone, and the back button stays.
        Start();
        Do("click 205 384", 60);
        Do("click 82 707", 60);
        Assert.Contains("village  button SELECT_SEASON", Shown());
        Assert.DoesNotContain("SELECT_LEVEL", Shown());
        Assert.Contains("but_back  button BACK", Shown());

        // From the seasons, back starts LOAD_MAIN_MENU at once; 40 frames later the menu scene is
        // loaded with a new MainMenuInputListener.
        Do("click 82 707", 0);
        Assert.Equal(LevelSystem.State.LOAD_MAIN_MENU, LevelSystem.getInstance().getState());
        Frames(40);
        Assert.Equal(Persistent.Menu, Application.loadedLevelName);
        Assert.Equal(Persistent.Location, LevelSystem.getInstance().m_prevLevelName);
        Assert.NotNull(MainMenuInputListener.getInstance());
    }

    [Fact]
    public void ARecordOfAnEarlierRunShowsOnTheGridAndCityOpensAfterTheLastVillageLevel()
    {
        // The earlier run: level 1 done with 2 stars, as a level scene reports it; the game quits.
        Start();
        // findLevelInfo makes village_level_01 the current level, and levelComplete stores score
        // 1200 and 2 stars for it, which the grid later shows.
        LevelSystem.getInstance().findLevelInfo("village_level_01");
        LevelSystem.getInstance().levelComplete(1200, 2);
        Engine.Quit();

        // Reset and SetPrefsFile start a new run on the same prefs file, so the second Start sees
        // only what the first run left there.
        Engine.Reset();
        Engine.SetPrefsFile(m_prefsFile);
        Start();
        // City stays locked, because completing level 1 opens only level 2.
        Assert.True(Lock("city").renderer.enabled);
        Do("click 205 384", 60);
        Assert.True(Shows(Slot("village", 0), "star02_active"));
        // Level 2 is now open and level 3 still closed.
        Assert.True(Slot("village", 1).collider.enabled);
        Assert.False(Slot("village", 2).collider.enabled);

        // The last village level done: city opens on the next visit, as a level goes back to it.
        LevelSystem.getInstance().findLevelInfo("village_level_06");
        LevelSystem.getInstance().levelComplete(500, 1);
        // loadNotLevel with LOAD_LOCATION_MENU returns to the location as a finished level would;
        // 30 frames cover the switch, after which city's lock is gone and forest's remains.
        LevelSystem.getInstance().loadNotLevel(LevelSystem.State.LOAD_LOCATION_MENU, 6.0f, false);
        Frames(30);
        Assert.Equal(Persistent.Location, Application.loadedLevelName);
        Assert.False(Lock("city").renderer.enabled);
        Assert.True(Lock("forest").renderer.enabled);
    }
}
