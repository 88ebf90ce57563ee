using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A level's camera, background layers and leaf tree, and the briefing of the first levels.</summary>
public class CameraBriefingTests : GameTest
{
    static void Load(string level)
    {
        Program.Register(false);
        Engine.SetMouse(new Vector3(512, 384, 0), false, false);
        Engine.LoadScene(level);
    }

    static Camera Cam { get { return Camera.main; } }
    static Vector3 Pivot { get { return Cam.transform.parent.position; } }
    static Vector3 ViewMin { get { return Cam.ScreenToWorldPoint(Vector3.zero); } }
    static Vector3 ViewMax { get { return Cam.ScreenToWorldPoint(new Vector3(1024, 768, 0)); } }
    static CameraController Controller { get { return CameraController.getInstance(); } }
    static Briefing Brief { get { return Briefing.getInstance(); } }

    /// <summary>One finger from a to b in ten moves, then lifted.</summary>
    static void Drag(Vector2 a, Vector2 b)
    {
        Engine.SetTouches(new Touch(a, Vector2.zero, TouchPhase.Began));
        Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            Engine.SetTouches(new Touch(a + (b - a) * (i / 10f), (b - a) * 0.1f, TouchPhase.Moved));
            Frames(1);
        }
        Engine.SetTouches(new Touch(b, Vector2.zero, TouchPhase.Ended));
        Frames(2);
    }

    [Fact]
    public void TheCameraFramesTheBlocksSetsItsLimitsAndARestartOpensOnTheKeptView()
    {
        Load("village_level_04");
        // A block far to the right before the first frame: the framing takes it in.
        LevelScene.Blocks[2].transform.position = new Vector3(30, 1, 0);
        Frames(30);
        Assert.Equal((-6 + 32) / 2f, Pivot.x, 3);
        Assert.True(Cam.orthographicSize > 15);
        Assert.True(ViewMax.x > 32 && ViewMin.x < -6);
        Assert.Equal(Cam.orthographicSize + 4, CameraController.m_maxSize, 3);
        Assert.Equal(ViewMin.x - 5, Controller.getMinConstraint().x, 3);
        Assert.Equal(ViewMax.y + 5, Controller.getMaxConstraint().y, 3);
        SaveSystem save = SaveSystem.getInstance();
        Vector3 framed = Pivot;
        float size = Cam.orthographicSize;
        Assert.True(framed == save.m_cameraPosition);

        // Moved and zoomed, then restarted from the pause menu: the kept view comes back.
        Do("key LeftArrow 20", 0);
        Do("scroll 1", 60);
        Assert.False(framed == Pivot);
        Assert.True(Cam.orthographicSize < size);
        Do("click 963 707", 30);
        Do("click 512 333", 60);
        Assert.True(framed == Pivot);
        Assert.Equal(size, Cam.orthographicSize, 3);
        Assert.Equal(size + 4, CameraController.m_maxSize, 3);
    }

    [Fact]
    public void KeysTheScreenEdgesAndTheWheelMoveAndZoomWithinTheLimits()
    {
        Load("village_level_04");
        Frames(30);
        float left = Controller.getMinConstraint().x, right = Controller.getMaxConstraint().x;
        Do("key LeftArrow 60", 0);
        Assert.True(Pivot.x < -4);
        Frames(60);
        Assert.InRange(ViewMin.x, left - 1.5f, left + 0.5f);

        // Within 34 px of the right edge the view runs right, and stops at the limit.
        Do("mouse 1015 384", 200);
        Assert.InRange(ViewMax.x, right - 0.5f, right + 1.5f);
        Do("mouse 512 384", 60);
        Assert.InRange(ViewMax.x, right - 0.5f, right + 1.5f);

        // The wheel zooms in to the smallest size; the GUI pivot scales with the view, so BOOM keeps its place.
        Do("scroll 1", 200);
        Assert.Equal(10, Cam.orthographicSize, 2);
        Assert.Equal(10 / 15f, GuiManager.getInstance().m_guiCorePivot.transform.localScale.x, 3);
        Assert.Contains("at 922,77  but_boom", Shown());
        Do("scroll -1", 300);
        Assert.Equal(19, Cam.orthographicSize, 2);
        Assert.Contains("at 922,77  but_boom", Shown());
        // The largest view overflows the limits of x; a step in still zooms in.
        Do("scroll 1", 200);
        Assert.InRange(Cam.orthographicSize, 10, 18.9f);
    }

    [Fact]
    public void OnAndroidADragMovesAPinchZoomsAndATapThatMovedLittlePlacesABomb()
    {
        Engine.SetPlatform(RuntimePlatform.Android);
        Load("village_level_04");
        Frames(30);
        Drag(new Vector2(600, 300), new Vector2(400, 300));
        Assert.InRange(Pivot.x, 5.5f, 7);
        Assert.Contains("placed 0", Shown());

        Do("pinch 512 384 200 300", 10);
        Assert.InRange(Cam.orthographicSize, 12, 13);
        Assert.Equal(Cam.orthographicSize / 15, GuiManager.getInstance().m_guiCorePivot.transform.localScale.x, 3);
        Do("pinch 512 384 500 100", 10);
        Assert.Equal(19, Cam.orthographicSize, 2);

        Drag(new Vector2(700, 560), new Vector2(704, 562));
        Assert.Contains("DYNAMITE 0, BOMB 1, POWDER 1, current POWDER; placed 1", Shown());
    }

    [Fact]
    public void ABlastShakesTheCameraByTheNumberOfBombs()
    {
        Load("village_level_04");
        Frames(30);
        Animation shake = Cam.animation;
        Do("click 952 301", 20);
        Do("click 512 560", 10);
        Do("click 922 77", 0);
        for (int i = 0; i < 200 && !shake.isPlaying; i++) Frames(1);
        Assert.True(shake["low_shake"].enabled);
        // A running shake is not replaced; 4 bombs or more give the stronger one.
        Controller.animExplosion(5);
        Assert.False(shake["middle_shake"].enabled);
        Frames(30);
        Assert.False(shake.isPlaying);
        Controller.animExplosion(4);
        Assert.True(shake["middle_shake"].enabled);
    }

    [Fact]
    public void BackgroundLayersFollowTheCameraByTheirSpeedsAndTheLeavesSway()
    {
        Load("village_level_04");
        Frames(30);
        GameObject main = GameObject.FindGameObjectWithTag("BackgroundMain"), far = GameObject.FindGameObjectWithTag("BackgroundFar");
        GameObject near = System.Array.Find(GameObject.FindGameObjectsWithTag("BackgroundNear"), go => go.name == "hills_left");
        // The main background stands 30 above the lowest block; the layers are moved by their offsets.
        Assert.True(new Vector3(0, 30, 20) == main.transform.position);
        Assert.True(new Vector3(0, 4, 18) == far.transform.position);
        Assert.True(new Vector3(-12, 1, 15) == near.transform.position);

        Do("key LeftArrow 10", 0);
        float moved = Pivot.x;
        Assert.Equal(0.8f * moved, far.transform.position.x, 3);
        Assert.Equal(-12 + 0.4f * moved, near.transform.position.x, 3);
        Do("scroll 1", 60);
        float zoom = 15 - Cam.orthographicSize;
        Assert.Equal(1 - 0.05f * zoom, far.transform.localScale.x, 3);
        Assert.Equal(4 - 0.5f * zoom, far.transform.position.y, 3);
        Assert.Equal(1 - 0.02f * zoom, near.transform.localScale.x, 3);
        // Out to the largest view, where a step that overflows the limits is turned back: the layers follow.
        Do("scroll -1", 300);
        Assert.Equal(1 - 0.05f * (15 - Cam.orthographicSize), far.transform.localScale.x, 3);

        // The leaves turn one way and back the other; the trunk stays.
        Transform tree = ((LeafTreeAnimator)Object.FindObjectOfType(typeof(LeafTreeAnimator))).transform;
        float min = 0, max = 0;
        for (int i = 0; i < 300; i++)
        {
            Frames(1);
            float y = tree.GetChild(1).rotation.eulerAngles.y;
            if (y > 180) y -= 360;
            min = Mathf.Min(min, y);
            max = Mathf.Max(max, y);
        }
        Assert.True(min < -3 && max > 3);
        Assert.Equal(1, tree.GetChild(0).rotation.w);
    }

    [Fact]
    public void TheFirstLevelsShowTheirBombAndTheTutorialSteps()
    {
        Load("village_level_01");
        Frames(30);
        // The card of the dynamite holds the game until a tap on it.
        Assert.Equal(StateListener.State.MEET_BOMB, StateListener.getInstance().getState());
        Assert.Contains("text_info  \"Dynamite goes off as soon as you press BOOM.\"", Shown());
        Do("click 512 384", 30);
        Assert.True(StateListener.getInstance().isPlay());
        Assert.DoesNotContain("info_dynamite", Shown());
        Assert.Contains("text_brief_1  \"Tap above the metal to place the dynamite\"", Shown());
        Assert.False(InputListener.getInstance().m_cameraMoveEnabled);

        // A restart brings the step back, with no card.
        Do("click 963 707", 30);
        Do("click 512 333", 60);
        Assert.True(StateListener.getInstance().isPlay());
        Assert.True(Brief.enabled);
        Assert.Equal(0, Brief.getBriefingIndex());

        // Only the place shown takes the bomb; then BOOM ends the tutorial of level 1.
        Do("click 300 600", 10);
        Assert.Equal(2, BombManager.getInstance().getCount(BombType.DYNAMITE));
        Do("click 512 520", 10);
        Assert.Equal(1, Brief.getBriefingIndex());
        Assert.Contains("text_brief_2  \"Press BOOM\"", Shown());
        Do("click 922 77", 400);
        Assert.False(Brief.enabled);
        Assert.True(InputListener.getInstance().m_cameraMoveEnabled);
        Assert.Equal(1, SaveSystem.getInstance().getNumBriefingComplete());

        // Level 2: its card, then choose the powder (the dynamite is held) and place it where shown.
        Do("click 640 230", 60);
        Assert.Contains("info_powder", Shown());
        Do("click 512 384", 40);
        Assert.Equal(2, Brief.getBriefingIndex());
        Do("click 952 346", 20);
        Assert.Equal(BombType.DYNAMITE, BombManager.getInstance().m_currentBombType);
        Do("click 952 429", 30);
        Assert.Equal(3, Brief.getBriefingIndex());
        Do("click 397 480", 30);
        Assert.False(Brief.enabled);
        Engine.Pause(true);
        Assert.Equal(3, PlayerPrefs.GetInt("numBriefingComplete", 0));
    }
}
