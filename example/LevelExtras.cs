// The host's part: what a level scene holds for the camera's surroundings and the briefing, as its
// scene file would: the main background and two layers tagged by depth, which BackgroundLayerManager
// moves and scales with the camera; a leaf tree; the briefing with the tutorial prefab (an arrow and
// the four step texts) and, on levels 1 to 3, the card that describes the level's new bomb (a tap
// on it closes it). Also the two-finger pinch and the camera printer of the example's commands.
// Screen pixels at the start of levels 1 and 2 (camera size 15, 25.6 px a world unit): the card
// covers 282..742 x 282..486; tutorial step 0 takes a bomb above the metal of level 1 (x 435..589,
// y 512..614), step 3 the powder beside the upper glass of level 2 (x 333..448, y 456..538).
using System.IO;
using UnityEngine;

public static class LevelExtras
{
    static readonly string[] Cards = { "info_dynamite", "info_powder", "info_bomb" }, CardTags = { "infoDynamite", "infoPowder", "infoBomb" };
    static readonly string[] StepTags = { "brief1", "brief2", "brief3", "brief4" };

    public static void Build(GameObject scripts, int level)
    {
        // Far layers follow the camera more and shrink as it zooms in, so they seem farther.
        BackgroundLayerManager back = scripts.AddComponent<BackgroundLayerManager>();
        back.m_backgroundTags = new string[] { "BackgroundFar", "BackgroundNear" };
        back.m_backgroundDeltaSpeed = new Vector3[] { new Vector3(0.8f, 0.9f, 0), new Vector3(0.4f, 0.5f, 0) };
        back.m_backgroundDeltaSize = new Vector3[] { new Vector3(-0.05f, -0.05f, 0), new Vector3(-0.02f, -0.02f, 0) };
        back.m_backgroundMove = new Vector3[] { new Vector3(0, 4, 0), new Vector3(0, 1, 0) };
        Layer("background", "BackgroundMain", new Vector3(0, 0, 20));
        Layer("mountains", "BackgroundFar", new Vector3(0, 0, 18));
        Layer("hills_left", "BackgroundNear", new Vector3(-12, 0, 15));
        Layer("hills_right", "BackgroundNear", new Vector3(12, 0, 15));

        GameObject tree = new GameObject("leaf_tree");
        tree.transform.position = new Vector3(-14, 3, 2);
        tree.AddComponent<LeafTreeAnimator>().m_leafName = "leaf";
        foreach (string name in new[] { "trunk", "leaf_1", "leaf_2", "leaf_3" })
            new GameObject(name).transform.parent = tree.transform;

        // Step 0: an arrow over the metal, the bomb above it; 1: BOOM; 2: the powder button (the
        // arrow placed from the screen's right edge); 3: the powder beside the upper glass.
        Briefing briefing = scripts.AddComponent<Briefing>();
        briefing.m_briefingPrefab = Engine.MakePrefab(Tutorial);
        briefing.m_numBriefing = 4;
        briefing.m_briefingTextTag = StepTags;
        briefing.m_positionBriefingGO = new Vector3[] { new Vector3(0, 9.5f, -0.1f), new Vector3(16, -9, -0.1f), new Vector3(-6, 1.8f, 0), new Vector3(-4.5f, 8, -0.1f) };
        briefing.m_rotationBriefingGO = new Vector3[] { new Vector3(0, 0, -90), new Vector3(0, 0, -90), Vector3.zero, new Vector3(0, 0, -90) };
        briefing.m_positionBriefingText = new Vector3[] { new Vector3(0, 11.5f, -0.1f), new Vector3(8, -9, -0.1f), new Vector3(6, 7, -0.1f), new Vector3(-4.5f, 10, -0.1f) };
        briefing.m_positionBriefingClickMin = new Vector3[] { new Vector3(-3, 4.5f, 0), Vector3.zero, Vector3.zero, new Vector3(-7, 2.3f, 0) };
        briefing.m_positionBriefingClickMax = new Vector3[] { new Vector3(3, 8.5f, 0), Vector3.zero, Vector3.zero, new Vector3(-2.5f, 5.5f, 0) };

        if (level < 1 || level > Cards.Length) return;
        Button card = Gui.Button(Cards[level - 1], null, ButtonType.MEET_OUT, 0.5f, 0.5f, -13, 18, 8);
        card.GetComponent<GuiElement>().m_startVisibled = false;
        Gui.Text("text_info", card, CardTags[level - 1], 0, 1, -0.1f);
        Gui.Text("text_info_close", card, "tapToGoOn", 0, -2, -0.1f);
    }

    static void Layer(string name, string tag, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = position;
    }

    /// <summary>The tutorial: its arrow first, then the texts of the steps, all hidden until a step shows.</summary>
    static GameObject Tutorial()
    {
        GuiElement root = Gui.Element("briefing", null, 0.5f, 0.5f, -11);
        Gui.Image("brief_arrow", root, 0, 0, -0.1f, 2, 1).m_isCreateCollider = false;
        for (int i = 0; i < StepTags.Length; i++) Gui.Text("text_brief_" + (i + 1), root, StepTags[i], 0, 0, -0.1f);
        return root.gameObject;
    }

    /// <summary>Two fingers about the point, d1 pixels apart, move to d2 apart in ten frames and lift:
    /// apart zooms in, together zooms out.</summary>
    public static void Pinch(Vector3 at, float d1, float d2)
    {
        Vector3 last = new Vector3(d1 / 2, 0, 0);
        Engine.SetTouches(new Touch(at - last, Vector2.zero, TouchPhase.Began), new Touch(at + last, Vector2.zero, TouchPhase.Began));
        Engine.Step();
        for (int i = 1; i <= 10; i++)
        {
            Vector3 half = new Vector3((d1 + (d2 - d1) * i / 10f) / 2, 0, 0);
            Engine.SetTouches(new Touch(at - half, last - half, TouchPhase.Moved), new Touch(at + half, half - last, TouchPhase.Moved));
            Engine.Step();
            last = half;
        }
        Engine.SetTouches(new Touch(at - last, Vector2.zero, TouchPhase.Ended), new Touch(at + last, Vector2.zero, TouchPhase.Ended));
        Engine.Step();
        Engine.Step();
    }

    /// <summary>Prints the camera (where it looks, its size and limits, a shake), the GUI pivot's
    /// scale, the background layers and the turn of the leaves.</summary>
    public static void Show(TextWriter w)
    {
        CameraController c = CameraController.getInstance();
        if (c == null) return;
        Camera cam = c.camera;
        Vector3 min = c.getMinConstraint(), max = c.getMaxConstraint();
        string shake = "";
        foreach (AnimationClip clip in new[] { c.m_lowShake, c.m_middleShake })
            if (clip != null && cam.animation.isPlaying && cam.animation[clip.name].enabled) shake = ", shaking " + clip.name;
        w.WriteLine("  camera at " + P(cam.transform.position) + ", size " + Gui.F(cam.orthographicSize) + " (" + Gui.F(CameraController.m_minSize) + " to " + Gui.F(CameraController.m_maxSize)
            + "), view " + P(cam.ScreenToWorldPoint(Vector3.zero)) + " to " + P(cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight, 0)))
            + ", limits " + P(min) + " to " + P(max) + shake);
        string layers = "";
        foreach (string tag in new[] { "BackgroundMain", "BackgroundFar", "BackgroundNear" })
            foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
                layers += ", " + go.name + " at " + P(go.transform.position) + " scale " + Gui.F(go.transform.localScale.x);
        w.WriteLine("  gui pivot scale " + Gui.F(GuiManager.getInstance().m_guiCorePivot.transform.localScale.x) + layers);
        LeafTreeAnimator tree = (LeafTreeAnimator)UnityEngine.Object.FindObjectOfType(typeof(LeafTreeAnimator));
        if (tree == null) return;
        string turns = "";
        foreach (Transform leaf in tree.transform.m_children)
        {
            float y = leaf.rotation.eulerAngles.y;
            turns += " " + leaf.name + " " + Gui.F(y > 180 ? y - 360 : y);
        }
        w.WriteLine("  leaf tree turned:" + turns);
    }

    static string P(Vector3 v) { return Gui.F(v.x) + "," + Gui.F(v.y); }
}
