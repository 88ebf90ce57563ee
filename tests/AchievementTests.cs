using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Achievements earned in play from saved counters, their board, keeping and reporting.</summary>
public class AchievementTests : GameTest, IDisposable
{
    // The plugin stand-in, the sign-in and the counters live as long as the process: each test
    // starts and ends without them.
    public AchievementTests()
    {
        GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
        Play.reportedAchievements.Clear(); Play.submittedScores.Clear(); Play.shownLeaderBoards.Clear();
        Play.achievementsUIShown = 0;
    }

    void IDisposable.Dispose()
    {
        Data.resetData();
        GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
        Dispose();
    }

    static GooglePlayManager Play { get { return SA_Singleton<GooglePlayManager>.instance; } }
    static AchievementData Data { get { return AchievementData.getInstance(); } }

    void NewPlayer() { Engine.Reset(); File.Delete(m_prefsFile); Engine.SetPrefsFile(m_prefsFile); }

    /// <summary>A start on saved ints (name, value pairs), the counters read as a new process does.</summary>
    static void Start(string scene, bool free, params object[] saved)
    {
        for (int i = 0; i < saved.Length; i += 2) PlayerPrefs.SetInt((string)saved[i], (int)saved[i + 1]);
        Data.restoreData();
        Program.Register(free);
        Engine.SetMouse(new Vector3(512, 384, 0), false, false);
        Engine.LoadScene(scene);
        Frames(30);
    }

    static void Boom(int frames, params string[] clicks)
    {
        foreach (string p in clicks) Do("click " + p, 20);
        Do("click 922 77", frames);
    }

    // Forest level 1: two dynamites break both glass blocks; done with 3 stars 4 s after it opened.
    static readonly string[] LevelOne = { "512 520", "300 422" };

    static void Has(bool earned, params string[] names)
    {
        foreach (string a in names) Assert.True(ScoreSystem.getInstance().getAchievement(a).isEarned() == earned, a);
    }

    static int Count(int index) { return Data.getData(index); }

    [Fact]
    public void EachAchievementIsEarnedInPlayWhenItsRuleHolds()
    {
        Start("forest_level_01", false, "expBombCount", 98, "glassBlockSmashedCount", 98, "starsCount", 97, "levelsInRowIndex", 9);
        Boom(30, LevelOne);
        Has(true, "Exp100Bombs", "Smashed100GlassBlocks");
        Frames(220);
        Has(true, "FastMan", "10LevelsInARow", "Earned100Stars");
        Has(false, "Exp500Bombs", "Smashed500GlassBlocks", "Earned200Stars", "20LevelsInARow", "CompleteGame");
        // Back to the seasons: the run of levels starts again.
        Do("click 384 230", 3);
        Assert.Equal(0, Count(Data.m_levelsInRowIndex));

        // The next thresholds; 10 s before BOOM: no fast man.
        NewPlayer();
        Start("forest_level_01", false, "expBombCount", 498, "glassBlockSmashedCount", 498, "starsCount", 197, "levelsInRowIndex", 19);
        Do("click 512 520", 20);
        Do("click 300 422", 600);
        Boom(250);
        Has(true, "Exp500Bombs", "Smashed500GlassBlocks", "Earned200Stars", "20LevelsInARow");
        Has(false, "FastMan", "Exp1000Bombs");

        // A restart from the pause menu starts the run again: 9 before, 1 after, not 10.
        NewPlayer();
        Start("forest_level_01", false, "expBombCount", 998, "levelsInRowIndex", 9);
        Do("click 963 707", 30);
        Do("click 512 333", 150);
        Assert.Equal(0, Count(Data.m_levelsInRowIndex));
        Boom(250, LevelOne);
        Has(true, "Exp1000Bombs");
        Has(false, "10LevelsInARow");
        Assert.Equal(1, Count(Data.m_levelsInRowIndex));

        // Level 4: the three bombs left of its two rocks: 150 and 300 rock blocks.
        foreach (int rock in new[] { 148, 298 })
        {
            NewPlayer();
            Start("forest_level_04", false, "rockBlockSmashedIndex", rock);
            Boom(60, "333 422", "952 310", "333 474", "952 412", "333 371");
            Has(true, "Smashed100RockBloks");
            Has(rock == 298, "Smashed200RockBloks");
        }

        // Combos of 13 (14 glass) and 22 (23 glass); the last level completes the game.
        NewPlayer();
        Start("forest_level_05", false);
        Boom(300, "512 143", "952 301", "477 134", "952 454", "547 134");
        Assert.Equal(13, Count(Data.m_countComboIndex));
        Has(true, "MasterComboOne");
        Has(false, "MasterComboTwo", "CompleteGame");
        NewPlayer();
        Start("forest_level_06", false);
        Boom(400, "512 130", "952 310", "487 123", "952 412", "537 123");
        Assert.Equal(22, Count(Data.m_countComboIndex));
        Has(true, "MasterComboOne", "MasterComboTwo", "CompleteGame");
    }

    [Fact]
    public void TheBoardShowsEachNewOneWithItsCountFor2_5SecondsOldestFirst()
    {
        // The 100th bomb and the 100th glass block in play, then the fast man at the finish.
        Start("forest_level_01", false, "expBombCount", 98, "glassBlockSmashedCount", 98);
        GuiElement board = GuiManager.getInstance().getElement("achievement_board");
        TextArea count = board.getChild("text_num_achiev").m_textAreaComponent;
        Boom(0, LevelOne);
        // What the board shows, and for how many frames.
        List<string> shown = new List<string>();
        List<int> frames = new List<int>();
        for (int i = 0; i < 800; i++)
        {
            Engine.Step();
            string now = board.gameObject.active ? count.m_text : "";
            if (shown.Count == 0 || shown[shown.Count - 1] != now) { shown.Add(now); frames.Add(0); }
            frames[frames.Count - 1]++;
        }
        Assert.Equal(new[] { "1/15", "", "2/15", "", "3/15", "" }, shown.ToArray());
        // 2.5 s shown, then the 0.5 s hide clip (181 frames; the first came up during the click); the next a frame after.
        Assert.Equal(new[] { 1, 1 }, new[] { frames[1], frames[3] });
        foreach (int f in new[] { frames[0], frames[2], frames[4] }) Assert.InRange(f, 178, 182);
    }

    [Fact]
    public void EarnedFlagsAndCountersAreSavedRestoredAndCleared()
    {
        Start("forest_level_01", false, "expBombCount", 98);
        Boom(250, LevelOne);
        Has(true, "Exp100Bombs", "FastMan");
        // Saved when the app goes to the background, and when it quits.
        Engine.Pause(true);
        string saved = File.ReadAllText(m_prefsFile);
        Assert.Contains("int\tachiev_Exp100Bombs\t1", saved);
        Assert.Contains("int\texpBombCount\t100", saved);
        File.Delete(m_prefsFile);
        Engine.Quit();
        Assert.Equal(saved, File.ReadAllText(m_prefsFile));

        // The next start restores them; played again, nothing is earned again.
        Engine.Reset();
        Engine.SetPrefsFile(m_prefsFile);
        GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
        Start("forest_level_01", false);
        Has(true, "Exp100Bombs", "FastMan");
        Boom(250, LevelOne);
        Assert.Equal(102, Count(Data.m_explodeBombIndex));
        Assert.Empty(Play.reportedAchievements);

        // The Delete key clears them, and the next save stores them cleared.
        Do("key Delete", 1);
        Has(false, "Exp100Bombs", "FastMan");
        Assert.Equal(0, Count(Data.m_explodeBombIndex) + Count(Data.m_starsIndex));
        Engine.Pause(true);
        saved = File.ReadAllText(m_prefsFile);
        Assert.Contains("int\tachiev_Exp100Bombs\t0", saved);
        Assert.Contains("int\texpBombCount\t0", saved);
    }

    [Fact]
    public void UnlocksAndMenuVisitsAreReportedAndTheScreensSignInFirst()
    {
        // Earned before, a record of 1200; signed out, the menu reports nothing.
        PlayerPrefs.SetString("forest_level_01", Utils.ToBase64String("1200;2;1;0"));
        Start(Persistent.Menu, false, "achiev_FastMan", 1, "achiev_Exp100Bombs", 1);
        Frames(90);
        Assert.Empty(Play.reportedAchievements);
        // ACHIEVEMENTS signs in, and the screen shows once signed in; LEADERBOARDS then shows at once.
        Do("click 205 154", 0);
        Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
        Frames(1);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
        Assert.Equal(1, Play.achievementsUIShown);
        Do("click 819 154", 0);
        Assert.Equal(new[] { "leaderboard_best_players" }, Play.shownLeaderBoards.ToArray());
        // Signed in, the menu reports the earned ones and the overall score, once.
        string[] earned = { "achievement_fast_man", "achievement_100_bombs" };
        KeyValuePair<string, int> overall = new KeyValuePair<string, int>("leaderboard_best_players", 1200);
        Frames(10);
        Assert.Equal(earned, Play.reportedAchievements.ToArray());
        Assert.Equal(new[] { overall }, Play.submittedScores.ToArray());
        // Signed out, LEADERBOARDS signs in first too.
        GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
        Do("click 819 154", 0);
        Assert.Single(Play.shownLeaderBoards);
        Frames(1);
        Assert.Equal(2, Play.shownLeaderBoards.Count);

        // The next visit reports them again, once.
        Do("click 512 422", 90);
        Do("click 82 707", 180);
        Assert.Equal(earned.Concat(earned), Play.reportedAchievements);
        Assert.Equal(new[] { overall, overall }, Play.submittedScores.ToArray());

        // An unlock is reported at once with the edition's id: the free edition's glass smasher.
        NewPlayer();
        Play.reportedAchievements.Clear();
        GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
        Start("forest_level_01", true, "glassBlockSmashedCount", 98);
        Boom(30, LevelOne);
        Has(true, "Smashed100GlassBlocks");
        Assert.Equal(new[] { "achievement_glass_block_smasher" }, Play.reportedAchievements.ToArray());
        // One with an empty id is earned, and nothing is reported.
        IAchievement noId = new AchievementExp1000Bobms("NoId", string.Empty);
        Data.setData(Data.m_explodeBombIndex, 1000);
        ScoreSystem.getInstance().updateAchievement(noId);
        Assert.True(noId.isEarned());
        Assert.Single(Play.reportedAchievements);
    }

    [Fact]
    public void ASignInAnsweredAfterTheControllerIsGoneIsNotTakenByIt()
    {
        GoogleGameServiceController gone = new GameObject("google_play").AddComponent<GoogleGameServiceController>();
        Frames(1);
        UnityEngine.Object.Destroy(gone.gameObject);
        Frames(1);
        GooglePlayConnection.instance.connect();
        Frames(2);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
        Assert.Equal(0, PlayerPrefs.GetInt("GP_PlayerHasGooglePlayConnection", 0));
    }
}
