using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A level as the example builds it from its name: bombs, blasts, destruction, score and the finish window.</summary>
public class LevelTests : GameTest
{
    static void Start(string level)
    {
        Program.Register(false);
        Engine.SetMouse(new Vector3(512, 384, 0), false, false);
        // A player past the tutorial.
        PlayerPrefs.SetInt("numBriefingComplete", 3);
        Engine.LoadScene(level);
        Frames(30);
        CloseCard();
    }

    /// <summary>Levels 1 to 3 open with the card of the bomb they bring; a tap on it closes it.</summary>
    static void CloseCard()
    {
        if (StateListener.getInstance().getState() == StateListener.State.MEET_BOMB)
            Do((Application.platform == RuntimePlatform.Android ? "tap" : "click") + " 512 384", 30);
    }

    static Vector3 Screen(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

    static void Click(Component c, int frames)
    {
        Vector3 p = Screen(c);
        Do("click " + System.Math.Round(p.x) + " " + System.Math.Round(p.y), frames);
    }

    static BombButton Button(string type) { return GuiManager.getInstance().getElement("button_" + type).GetComponent<BombButton>(); }

    static Bomb Placed(BombType type)
    {
        foreach (Bomb b in (Bomb[])Object.FindObjectsOfType(typeof(Bomb)))
            if (b.m_type == type && b.getState() != Bomb.BombState.DEACTIVATED) return b;
        return null;
    }

    /// <summary>Level 1, two dynamites: above the metal and left of the glass; all comes to rest.</summary>
    static void PlayLevelOne()
    {
        Do("click 512 520", 5);
        Do("click 300 422", 5);
        Do("click 922 77", 400);
    }

    [Fact]
    public void BombMenuShowsTheTypesInStockAndAChosenButtonTakesTheFrame()
    {
        Start("village_level_01");
        Assert.Contains("button_dynamite  button DYNAMITE", Shown());
        Assert.DoesNotContain("button_bomb", Shown());
        Assert.DoesNotContain("button_powder", Shown());

        Engine.Reset();
        Start("village_level_03");
        Assert.Contains("bombs in stock: DYNAMITE 2, BOMB 1, POWDER 1, current DYNAMITE", Shown());
        Assert.Equal(new[] { 1, 2, 1 }, new[] { Button("bomb").getCurrentPoint(), Button("dynamite").getCurrentPoint(), Button("powder").getCurrentPoint() });
        GameObject frame = BombButtonController.getInstance().m_goFrameOfButton;
        Assert.Equal(Screen(Button("dynamite")).y, Screen(frame.transform).y, 0);

        Click(Button("bomb"), 40);
        Assert.Equal(BombType.BOMB, BombManager.getInstance().m_currentBombType);
        Assert.Equal(Screen(Button("bomb")).y, Screen(frame.transform).y, 0);
        Assert.Contains("frame", Shown());

        // A count set on a button shows that many charges.
        BombButtonController.getInstance().setCount(ButtonType.DYNAMITE, 1);
        Assert.Equal(1, Button("dynamite").getCurrentPoint());
        // Leftover bombs turn into score; a menu button that is not a bomb's is passed over.
        BombButtonController.getInstance().getMenu().m_buttons.Add(new MenuButton(GuiManager.getInstance().getElement("but_boom").m_buttonComponent));
        BombButtonController.getInstance().enableGetScore();
        Assert.True(BombButtonController.getInstance().isAddScore());
    }

    [Theory]
    [InlineData("click")]
    [InlineData("tap")]
    public void APlaceIsTakenOnFreeSpaceOnlyAndLowersTheCount(string press)
    {
        if (press == "tap") Engine.SetPlatform(RuntimePlatform.Android);
        Start("village_level_01");
        // On a glass block, just above it, on the destruction gauge: nothing; then free space, until none is left.
        Do(press + " 410 422", 3);
        Assert.Contains("no_create_bomb", Shown());
        Do(press + " 410 452", 3);
        Do(press + " 51 461", 3);
        Assert.Equal(2, BombManager.getInstance().getCount(BombType.DYNAMITE));
        Assert.Null(Placed(BombType.DYNAMITE));

        Do(press + " 512 560", 3);
        Assert.Equal(1, BombManager.getInstance().getCount(BombType.DYNAMITE));
        Assert.Equal(Bomb.BombState.CREATED, Placed(BombType.DYNAMITE).getState());
        Assert.Equal(512, System.Math.Round(Screen(Placed(BombType.DYNAMITE)).x));
        Assert.Equal(560, System.Math.Round(Screen(Placed(BombType.DYNAMITE)).y));
        Do(press + " 300 560", 3);
        Do(press + " 700 560", 3);
        Assert.Contains("DYNAMITE 0, BOMB 0, POWDER 0, current DYNAMITE; placed 2", Shown());
    }

    [Fact]
    public void NoPlaceIsTakenWhereBlocksCrossADiagonalOfTheBomb()
    {
        Start("village_level_01");
        // The glasses moved to touch the upper left and lower right corners of the bomb at (0,7),
        // 0.3 off both straight axes through it.
        LevelScene.Blocks[0].transform.position = new Vector3(-2.3f, 8.3f, 0);
        LevelScene.Blocks[1].transform.position = new Vector3(2.3f, 5.7f, 0);
        Frames(1);
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(0, 7, 0));
        Do("click " + System.Math.Round(p.x) + " " + System.Math.Round(p.y), 3);
        Assert.Contains("no_create_bomb", Shown());
        Assert.Null(Placed(BombType.DYNAMITE));
    }

    [Fact]
    public void BoomSetsOffTheBombsAndTheBlastBreaksThrowsAndCounts()
    {
        Start("village_level_03");
        Block left = LevelScene.Blocks[0], right = LevelScene.Blocks[1];
        // Powder goes off only by another blast.
        Click(Button("powder"), 20);
        Do("click 294 422", 30);
        Do("click 922 77", 60);
        Bomb powder = Placed(BombType.POWDER);
        Assert.Equal(Bomb.BombState.CREATED, powder.getState());
        Assert.Contains("destruction 0%; score 0", Shown());

        Click(Button("dynamite"), 20);
        Do("click 243 422", 30);
        Do("click 922 77", 10);
        Assert.Equal(Bomb.BombState.EXPLODED, powder.getState());
        Assert.True(powder.m_receivingObjects.ContainsKey(left.collider));
        Assert.False(powder.m_receivingObjects.ContainsKey(right.collider));
        Assert.True(left.m_isFractured);
        foreach (BlockFragment piece in left.m_fragList) Assert.True(piece.rigidbody.velocity.x > 0);
        Frames(30);
        // Weights: the bricks 5 each, the metal 1; the broken brick counts moved, broken and a broken piece.
        Assert.Contains("destruction 27%; score 175", Shown());
        Assert.Contains("piece", Shown());

        // Pieces that leave the play area go; the broken mesh goes with the last of them.
        float below = BlockManager.getInstance().getDeactivationBodyPos() - 5;
        foreach (BlockFragment piece in left.m_fragList)
        {
            if (!piece.renderer.enabled) continue;
            Assert.True(piece.gameObject.active && left.m_meshBroken.active);
            piece.transform.position = new Vector3(0, below, 0);
            piece.rigidbody.AddForce(new Vector3(0, -5, 0), ForceMode.VelocityChange);
            Frames(1);
            Assert.False(piece.gameObject.active);
        }
        Assert.False(left.m_meshBroken.active);
    }

    [Fact]
    public void AFlyingBodyDamagesWhatItHitsAndABreakingRunShowsItsCombo()
    {
        Start("village_level_02");
        // A piece of the broken wood falls on the upper glass from above, clear of the other pieces.
        Block wood = LevelScene.Blocks[0], glass = LevelScene.Blocks[3];
        wood.m_damageController.fracture(new DamageController.DamageInfo());
        Frames(5);
        BlockFragment piece = wood.m_fragList[0];
        piece.transform.position = new Vector3(0, 12, 0);
        piece.rigidbody.AddForce(new Vector3(0, -25, 0), ForceMode.VelocityChange);
        Frames(60);
        Assert.True(glass.m_damageController.m_strength < 100);

        Engine.Reset();
        Start("village_level_01");
        Block metal = LevelScene.Blocks[2];
        metal.transform.position = new Vector3(-10, 1, 0);
        metal.rigidbody.AddForce(new Vector3(40, 0, 0), ForceMode.VelocityChange);
        Frames(40);
        Assert.True(LevelScene.Blocks[0].m_isFractured && LevelScene.Blocks[1].m_isFractured);
        Assert.Equal(2, metal.m_scoreObject.getCombo());
        Frames(90);
        Assert.Contains("combo_text  \"x2\"", Shown());
        // Moved: both glasses and the metal, 25 each; broken: 100 and then 100 times the combo of 2;
        // and 1000 for the full gauge, with its pop-up.
        Assert.Contains("add_score  \"+1000\"", Shown());
        Assert.Equal(1375, ScoreSystem.getInstance().m_score);
        // The pop-up rises at its speed plus .85 a second for each unit the camera is out past its minimum.
        GuiElement popup = System.Array.Find((GuiElement[])Object.FindObjectsOfType(typeof(GuiElement)), e => e.m_name == "add_score");
        float y = popup.transform.localPosition.y, speed = popup.m_userFloat + (Camera.main.orthographicSize - CameraController.m_minSize) * .85f;
        Frames(1);
        Assert.Equal(y + speed / 60, popup.transform.localPosition.y, 4);
    }

    [Fact]
    public void AMetalBlockLightenedByBlastsToNothingStaysInPlayAndTheLevelEnds()
    {
        Start("forest_level_05");
        // The powder under the middle of the metal and a dynamite on each side of it: each blast lightens the metal.
        Do("click 952 467", 40);
        Do("click 512 150", 40);
        Do("click 470 150", 40);
        Do("click 554 150", 40);
        Do("click 922 77", 300);
        Assert.DoesNotContain("NaN", Shown());
        Assert.True(LevelScene.Blocks.TrueForAll(b => !float.IsInfinity(b.transform.position.magnitude)));
        // Then the last bomb beside the tower.
        Do("click 600 300", 40);
        Assert.Contains("BOMB 0, POWDER 0, current BOMB; placed 1", Shown());
        Do("click 922 77", 900);
        Assert.Contains("levelComplete  \"Level failed\"", Shown());
    }

    [Fact]
    public void ADestroyedBonusBoxGivesItsBombThatFliesToTheMenu()
    {
        Start("village_level_03");
        BonusBox box = (BonusBox)Object.FindObjectOfType(typeof(BonusBox));
        Do("click 512 358", 5);
        Do("click 922 77", 60);
        Assert.Equal(BonusBox.StateAnim.MOVE_TO_BUTTON, box.getStateAnim());
        Assert.Contains("bonus_bomb", Shown());
        Assert.Equal(1, BombManager.getInstance().getCount(BombType.BOMB));
        Frames(200);
        Assert.Equal(2, BombManager.getInstance().getCount(BombType.BOMB));
        Assert.Equal(2, Button("bomb").getCurrentPoint());
        Assert.DoesNotContain("bonus_bomb", Shown());
        // Its particles over, the box goes and leaves the list.
        Assert.False(box);
        Assert.Empty(BlockManager.getInstance().m_bonusBoxes);
    }

    [Fact]
    public void AtRestTheFinishWindowShowsTheResultAndOnlyACompletedLevelIsSaved()
    {
        Start("village_level_01");
        PlayLevelOne();
        string shown = Shown();
        Assert.Contains("levelComplete  \"Level complete\"", shown);
        foreach (string star in new[] { "1_star_active", "2_star_active", "3_star_active" }) Assert.Contains(star, shown);
        Assert.Contains("realYourScore  \"1275\"", shown);
        Assert.Contains("realHighScore  \"1275\"", shown);
        Assert.DoesNotContain("yourPercent", shown);
        Assert.Equal("1275;3;1;0", Utils.FromBase64String(PlayerPrefs.GetString("village_level_01", "")));
        Assert.Equal("0;0;1;0", Utils.FromBase64String(PlayerPrefs.GetString("village_level_02", "")));

        // Next level: the bombs go off far from the blocks, the level fails and nothing is saved.
        Do("click 640 230", 60);
        Assert.Equal("village_level_02", Application.loadedLevelName);
        CloseCard();
        Do("click 150 650", 30);
        Do("click 874 650", 30);
        Do("click 922 77", 500);
        shown = Shown();
        Assert.Contains("levelComplete  \"Level failed\"", shown);
        Assert.Contains("yourPercent  \"0%\"", shown);
        Assert.Contains("minPercent  \"Minimum: 90%\"", shown);
        Assert.DoesNotContain("NEXT_LEVEL", shown);
        Assert.DoesNotContain("_star_", shown);
        Assert.Equal("0;0;1;0", Utils.FromBase64String(PlayerPrefs.GetString("village_level_02", "")));
        Assert.Equal("", PlayerPrefs.GetString("village_level_03", ""));

        // The last level of a pack opens the first of the next.
        Engine.Reset();
        Start("village_level_06");
        Do("click 512 560", 30);
        Do("click 300 420", 30);
        Do("click 724 420", 30);
        Do("click 922 77", 600);
        Assert.Contains("Level complete", Shown());
        Assert.Equal("0;0;1;0", Utils.FromBase64String(PlayerPrefs.GetString("city_level_01", "")));
        Do("click 640 230", 60);
        Assert.Equal("city_level_01", Application.loadedLevelName);
    }

    [Fact]
    public void ALevelDoneWithThreeStarsShowsThemOnTheGridAtTheNextStart()
    {
        Start("village_level_01");
        PlayLevelOne();
        Engine.Quit();

        Engine.Reset();
        Engine.SetPrefsFile(m_prefsFile);
        Program.Register(false);
        Engine.LoadScene(Persistent.Location);
        Frames(20);
        Do("click 205 384", 60);
        GameObject slot = GuiManager.getInstance().getElement("village_levels").m_children[0].gameObject;
        foreach (string star in new[] { "star01_active", "star02_active", "star03_active" })
            Assert.True(Utils.getChildByName(slot, star).renderer.enabled);
        Assert.Contains("at 243,435  star03_active", Shown());
    }
}
