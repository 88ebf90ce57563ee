// The host's part: builders for what every scene holds (the camera rig and the scripts object) and
// for GUI elements as a scene file holds them, and the printers of what a player sees and of what
// is saved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Gui
{
    // Placeholder art: one blank (opaque white) texture for every element.
    public static readonly Texture2D Blank = new Texture2D(4, 4);

    /// <summary>The camera on its pivot, and the scripts object with Initialiser, GuiManager,
    /// GuiListener and ScoreSystem; the scene's own listener goes on the returned object.</summary>
    public static GameObject Rig()
    {
        GameObject pivot = new GameObject("camera_pivot");
        GameObject cam = new GameObject("main_camera");
        cam.tag = "MainCamera";
        cam.transform.parent = pivot.transform;
        cam.transform.localPosition = new Vector3(0, 0, -20);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraController>();

        GameObject scripts = new GameObject("scripts");
        scripts.AddComponent<Initialiser>().m_singleLoadScriptPrefab = Persistent.Prefab;
        GuiManager gui = scripts.AddComponent<GuiManager>();
        gui.m_elementPrefabs = new GameObject[0];
        gui.m_singleLoadElementPrefabs = new GameObject[] { Persistent.FadePrefab };
        gui.m_sndButtonPrefab = Persistent.ClickPrefab;
        gui.m_layerMask = new LayerMask { value = 1 << 8 };
        scripts.AddComponent<GuiListener>().m_guiLevelFinishName = "";
        ScoreSystem score = scripts.AddComponent<ScoreSystem>();
        score.m_nameTextArea = "";
        score.m_guiAchievementName = "";
        score.m_textNumAchievementName = "";
        return scripts;
    }

    /// <summary>An element without a picture. With no parent, x and y are screen fractions and
    /// z the world depth (it goes under the GUI pivot); under a parent, all three are local.</summary>
    public static GuiElement Element(string name, Component parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        GuiElement e = go.AddComponent<GuiElement>();
        e.m_name = name;
        if (parent == null)
        {
            e.m_autoParentCorePivot = true;
            e.m_position = new Vector3(x, y, 0);
            go.transform.position = new Vector3(0, 0, z);
        }
        else
        {
            go.transform.parent = parent.transform;
            e.m_isLocalPosition = true;
            e.m_position = new Vector3(x, y, z);
            go.transform.localPosition = e.m_position;
        }
        return e;
    }

    /// <summary>An element with a w by h quad (world units) and a blank texture.</summary>
    public static GuiElement Image(string name, Component parent, float x, float y, float z, float w, float h)
    {
        GuiElement e = Element(name, parent, x, y, z);
        Quad(e.gameObject, w, h);
        return e;
    }

    public static void Quad(GameObject go, float w, float h)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(-w / 2, h / 2, 0), new Vector3(w / 2, h / 2, 0) };
        mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
        mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
        go.AddComponent<MeshFilter>().mesh = mesh;
        go.AddComponent<MeshRenderer>().material = new Material { name = go.name, mainTexture = Blank };
    }

    public static Button Button(string name, Component parent, ButtonType type, float x, float y, float z, float w, float h)
    {
        Button b = Image(name, parent, x, y, z, w, h).gameObject.AddComponent<Button>();
        b.m_type = type;
        b.m_soundEnabled = true;
        return b;
    }

    /// <summary>A slider knob on its track, with the sign (child 0) that shows at 0.</summary>
    public static Button Slider(string name, Component track, ButtonType type, float length)
    {
        Button b = Button(name, track, type, 0, 0, -0.1f, 1.5f, 1.5f);
        b.m_isSlider = true;
        b.m_sliderLenght = length;
        b.m_isUpWhenMouseUp = true;
        b.m_isSignManual = false;
        b.m_indexChildCheckableSign = 0;
        GameObject sign = new GameObject("sign_mute");
        sign.transform.parent = b.transform;
        sign.transform.localPosition = new Vector3(0, 1.2f, -0.1f);
        Quad(sign, 1, 1);
        return b;
    }

    /// <summary>A text area built from the font; its text comes from the language tag, or is set later.</summary>
    public static TextArea Text(string name, Component parent, string tag, float x, float y, float z)
    {
        TextArea t = Element(name, parent, x, y, z).gameObject.AddComponent<TextArea>();
        t.m_isBuildInSharedMesh = false;
        t.m_isHideOnStart = false;
        t.m_textTag = tag;
        t.m_align = TextArea.Align.CENTER;
        return t;
    }

    /// <summary>Moves the element by (dx, dy) world units when it hides, and back when it returns.</summary>
    public static MoveController Move(Component c, float dx, float dy)
    {
        MoveController m = c.gameObject.AddComponent<MoveController>();
        m.m_toRelPoint = new Vector3(dx, dy, 0);
        m.m_speed = 60;
        return m;
    }

    /// <summary>Fades the element and its children; its renderers go off when it is invisible.</summary>
    public static AlphaController Fade(Component c, AlphaController.State start, float speed)
    {
        AlphaController a = c.gameObject.AddComponent<AlphaController>();
        a.m_startState = start;
        a.m_speed = speed;
        a.m_isSetChild = true;
        a.m_isAutoRenderer = true;
        return a;
    }

    /// <summary>Prints the scene, what is on the screen (top to bottom) and what is heard.</summary>
    public static void Show(TextWriter w)
    {
        w.WriteLine("scene " + Application.loadedLevelName + ", " + F(Time.timeSinceLevelLoad) + " s" + (Time.timeScale != 1 ? ", time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture) : ""));
        Camera cam = Camera.main;
        List<Renderer> shown = new List<Renderer>();
        // What lies behind an opaque picture that covers the whole screen (the logo, the black screen) is hidden.
        float front = float.MaxValue;
        foreach (Renderer r in (Renderer[])Object.FindObjectsOfType(typeof(Renderer)))
        {
            MeshFilter filter = r.GetComponent<MeshFilter>();
            if (cam == null || !r.enabled || Alpha(r) <= 0 || filter == null || filter.sharedMesh == null || filter.sharedMesh.vertices.Length == 0) continue;
            Vector3 p = cam.WorldToScreenPoint(r.transform.position);
            if (p.x < 0 || p.y < 0 || p.x > cam.pixelWidth || p.y > cam.pixelHeight) continue;
            shown.Add(r);
            Vector3 min = cam.WorldToScreenPoint(r.bounds.min), max = cam.WorldToScreenPoint(r.bounds.max);
            if (Alpha(r) >= 1 && min.x <= 0 && min.y <= 0 && max.x >= cam.pixelWidth && max.y >= cam.pixelHeight) front = Math.Min(front, r.bounds.min.z);
        }
        List<KeyValuePair<Vector3, string>> seen = new List<KeyValuePair<Vector3, string>>();
        foreach (Renderer r in shown)
        {
            if (r.bounds.min.z > front) continue;
            Vector3 p = cam.WorldToScreenPoint(r.transform.position);
            float alpha = Alpha(r);
            GuiElement e = r.GetComponent<GuiElement>();
            Button b = r.GetComponent<Button>();
            TextArea t = r.GetComponent<TextArea>();
            string what = e != null && !string.IsNullOrEmpty(e.m_name) ? e.m_name : r.name;
            if (b != null) what += b.m_isSlider ? "  slider " + b.m_type + " " + F(b.m_sliderValue) : "  button " + b.m_type;
            if (t != null) what += "  \"" + t.m_text + "\"" + (Glyphs(r) != t.m_text ? " shows \"" + Glyphs(r) + "\"" : "");
            if (alpha < 1) what += "  alpha " + F(alpha);
            if (e != null && e.getScaleState() != GuiElement.ScaleState.UNACTIVE) what += "  scale " + F(e.transform.localScale.x);
            seen.Add(new KeyValuePair<Vector3, string>(p, what));
        }
        seen.Sort((a, b) => a.Key.y != b.Key.y ? b.Key.y.CompareTo(a.Key.y) : a.Key.x.CompareTo(b.Key.x));
        foreach (KeyValuePair<Vector3, string> s in seen)
            w.WriteLine("  at " + Math.Round(s.Key.x) + "," + Math.Round(s.Key.y) + "  " + s.Value);
        // In a level: the bombs in stock by type, the current one, the bombs placed, the blocks and the result so far.
        BombManager bombs = BombManager.getInstance();
        if (bombs != null)
        {
            string stock = "";
            foreach (BombType t in new BombType[] { BombType.DYNAMITE, BombType.BOMB, BombType.POWDER }) stock += " " + t + " " + bombs.getCount(t) + ",";
            int placed = 0;
            for (int i = 0; i < bombs.getBombCount(); i++) if (bombs.getBomb(i).isActivated()) placed++;
            w.WriteLine("  bombs in stock:" + stock + " current " + bombs.m_currentBombType + "; placed " + placed);
            int destroyed = LevelScene.Blocks.FindAll(b => !b.gameObject.active || b.m_isFullDestruction).Count;
            w.WriteLine("  blocks: " + (LevelScene.Blocks.Count - destroyed) + " standing, " + destroyed + " destroyed; destruction "
                + DestructionSystem.getInstance().getRoundPercent() + "%; score " + ScoreSystem.getInstance().m_score);
        }
        SoundManager sound = SoundManager.getInstance();
        if (sound == null) return;
        string playing = "";
        foreach (AudioSource a in (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)))
            if (a.isPlaying) playing += ", playing " + a.clip.name + " at " + F(a.volume);
            else if (a.time > 0) playing += ", paused " + a.clip.name + " at " + F(a.volume);
        w.WriteLine("  sound: music volume " + F(sound.getMusicVolume()) + ", effects volume " + F(sound.getSoundVolume()) + playing);
    }

    /// <summary>Prints what PlayerPrefs keeps; level records also as the game reads them.</summary>
    public static void Prefs(TextWriter w)
    {
        foreach (KeyValuePair<string, object> pair in PlayerPrefs.All)
        {
            string value = pair.Value is float ? F((float)pair.Value) : pair.Value.ToString();
            if (pair.Key.Contains("_level_")) value += "  (" + Utils.FromBase64String(value) + ": high score;stars;open;0)";
            w.WriteLine("  " + pair.Key + " = " + value);
        }
    }

    /// <summary>The text a text area's mesh shows, read back from its glyphs: a caption may show more than m_text keeps.</summary>
    public static string Glyphs(Renderer r)
    {
        Font font = FontManager.getInstance().getDefaultFont();
        Vector2[] uv = r.GetComponent<MeshFilter>().sharedMesh.uv;
        string text = "";
        for (int i = 0; i + 5 < uv.Length; i += 6)
            for (char c = ' '; c <= '~'; c++)
                if (font.getFrame(c) >= 0 && font.getCoords(font.getFrame(c))[0] == uv[i]) { text += c; break; }
        return text;
    }

    static float Alpha(Renderer r) { return r.sharedMaterial != null ? r.sharedMaterial.color.a : 1; }

    /// <summary>A number as the printers show it: two decimals.</summary>
    public static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }
}
