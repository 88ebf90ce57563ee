// The host's part: a level scene as its scene file holds it, made from the level's name
// ("<pack>_level_NN"): the level managers on the scripts object, the in-game GUI (score, the
// destruction gauge, the bomb menu, BOOM and PAUSE, the pause menu, the finish window), the blocks
// of the layout for the level number, the bombs in stock and the bonus box; and the assets that
// levels share (bombs, broken meshes, pop-ups, the frame of the current bomb button),
// built once. Blocks stand at z 0 and the GUI at z -10 and nearer, between them and the camera.
// Screen pixels (1024x768): BOOM 922,77; PAUSE 963,707; the bomb buttons of the types in stock at
// x 952, about 77 px apart around y 384, from the bottom bomb, dynamite, powder; restart 901,707;
// in the pause menu resume 512,410, restart 512,333, seasons 512,256, pause option 640,486, music knob 512,179, sound knob 512,128 (each slides 64 px either way); in the finish window seasons 384,230, restart
// 512,230 (579,230 when the level failed), next 640,230.
using System.Collections.Generic;
using UnityEngine;

public static class LevelScene
{
    // Layouts by level number, rows from the ground up split by '/': g glass, w wood, b brick,
    // r rock, m metal, o the bonus box, '.' nothing. A cell is 4 by 2 world units.
    static readonly string[] Layouts = { "g.g/.m.", "wgw/.g.", "bob/.m.", "rgr/g.g", "gwo/mbm", "ggg/gmg" };
    // Block kinds by their letter in "gwbrm", in the order of Block.BlockType; wood, brick and rock
    // break into pieces. Wood and brick keep their y and z scale equal, as their broken meshes
    // take the two swapped.
    const string Kinds = "gwbrm";
    static readonly string[] KindNames = { "glass", "wood", "brick", "rock", "metal" };
    static readonly float[] Mass = { 2, 3, 4, 5, 6 }, LevelDamage = { 1.5f, 1, 0.8f, 0.6f, 0 };
    static readonly BombType[] Types = { BombType.BOMB, BombType.DYNAMITE, BombType.POWDER };

    /// <summary>The blocks of the level last built, for the printer.</summary>
    public static readonly List<Block> Blocks = new List<Block>();

    static GameObject s_dust, s_combo, s_frame, s_menu, s_icon;
    static GameObject[] s_bombs, s_broken;

    /// <summary>Builds the level assets and registers a builder for every level name LevelSystem makes.</summary>
    public static void Register()
    {
        s_dust = Engine.MakePrefab(() => { GameObject go = new GameObject("dust"); go.AddComponent<ParticleSystem>().duration = 0.5f; return go; });
        s_bombs = new GameObject[] {
            Engine.MakePrefab(() => Bomb(BombType.BOMB, "bomb", 1.5f, 6)),
            Engine.MakePrefab(() => Bomb(BombType.DYNAMITE, "dynamite", 1.2f, 5)),
            Engine.MakePrefab(() => Bomb(BombType.POWDER, "powder", 1.8f, 7)) };
        s_broken = new GameObject[Kinds.Length];
        for (int i = 1; i <= 3; i++) { string name = KindNames[i]; s_broken[i] = Engine.MakePrefab(() => Broken(name)); }
        s_combo = Engine.MakePrefab(() => Popup("combo_text", "", 1.5f));
        s_frame = Engine.MakePrefab(Frame);
        s_menu = Engine.MakePrefab(BombMenu);
        s_icon = Engine.MakePrefab(() => { GameObject go = new GameObject("bonus_bomb"); go.layer = 2; Gui.Quad(go, 1.5f, 1.5f); return go; });

        // The persistent managers' part for levels: the current level found from the scene's name
        // when the game starts in a level.
        LevelSystem levels = Persistent.Prefab.GetComponent<LevelSystem>();
        levels.m_isAutoDetermineLevel = true;
        for (int p = 0; p < Persistent.Packs.Length; p++)
            for (int j = 1; j <= levels.fullLevelCount[p]; j++)
            {
                string name = Persistent.Packs[p] + "_level_" + j.ToString("00");
                Engine.RegisterScene(name, () => Build(name));
            }
    }

    public static void Build(string name)
    {
        int level = int.Parse(name.Substring(name.LastIndexOf('_') + 1));
        GameObject scripts = Gui.Rig();
        scripts.GetComponent<GuiManager>().m_elementPrefabs = new GameObject[] { s_menu };
        // The GUI pivot scales with the camera size (15 at the start), so the GUI keeps its place on the screen.
        scripts.GetComponent<GuiManager>().m_deltaLocalScale = 1 / 15f;
        scripts.GetComponent<GuiListener>().m_guiLevelFinishName = "level_finish";
        ScoreSystem score = scripts.GetComponent<ScoreSystem>();
        score.m_nameTextArea = "text_score";
        score.m_guiAchievementName = "achievement_board";
        score.m_textNumAchievementName = "text_num_achiev";
        score.m_prefabComboText = s_combo;
        score.m_comboColorMiddle = new Color(1, 0.8f, 0, 1);
        score.m_comboColorHigh = new Color(1, 0.2f, 0, 1);
        scripts.AddComponent<DestructionSystem>();
        scripts.AddComponent<InputListener>().m_mainMenuLevelName = Persistent.Menu;
        StateListener state = scripts.AddComponent<StateListener>();
        state.m_guiElementMenu = "menu_pause";
        state.m_guiElementLevelFinish = "level_finish";
        state.m_guiElementMove = new string[] { "but_boom", "but_pause", "but_restart", "bomb_buttons" };
        // A full-screen ad when the level opens after another scene (the free edition only).
        scripts.AddComponent<ShowAdFullScreen>();
        BombManager bombs = scripts.AddComponent<BombManager>();
        bombs.m_bombPrefabs = new List<GameObject>(s_bombs);
        bombs.m_layerMask = new LayerMask { value = 1 };
        scripts.AddComponent<BlockManager>();
        scripts.AddComponent<ExplosionManager>();
        scripts.AddComponent<BombListener>();
        scripts.AddComponent<BlockListener>();
        scripts.AddComponent<AddScoreShow>();
        LevelExtras.Build(scripts, level);
        Camera cam = Camera.main;
        Animation shake = cam.gameObject.AddComponent<Animation>();
        CameraController camera = cam.GetComponent<CameraController>();
        shake.AddClip(camera.m_lowShake = new AnimationClip("low_shake", 0.3f), "low_shake");
        shake.AddClip(camera.m_middleShake = new AnimationClip("middle_shake", 0.5f), "middle_shake");

        Hud();
        Menus();

        // The blocks of the layout, centred on x 0 on the ground at y 0.
        Blocks.Clear();
        string[] rows = (Achievements.Layout(name) ?? Layouts[(level + Layouts.Length - 1) % Layouts.Length]).Split('/');
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
            {
                Vector3 at = new Vector3((c - (rows[r].Length - 1) * 0.5f) * 4, r * 2 + 1, 0);
                if (rows[r][c] == 'o') Bonus(at, BombType.BOMB);
                else if (rows[r][c] != '.') Blocks.Add(Block(Kinds.IndexOf(rows[r][c]), at));
            }

        // The bombs in stock: dynamite on every level, powder from level 2, a bomb from level 3 (as the
        // briefing brings them).
        int[] stock = { level >= 3 ? 1 : 0, level % 2 == 1 ? 2 : 1, level >= 2 ? 1 : 0 };
        for (int t = 0; t < Types.Length; t++)
            for (int i = 0; i < stock[t]; i++)
                ((GameObject)Object.Instantiate(s_bombs[t])).name = s_bombs[t].name;
    }

    /// <summary>Score, the destruction gauge, BOOM, PAUSE, the "no bomb here" sign, the new high score and the achievement board.</summary>
    static void Hud()
    {
        Gui.Text("text_score", null, "", 0.5f, 0.94f, -10);
        GuiElement gauge = Gui.Image("destruction_gauge", null, 0.05f, 0.6f, -10, 1.5f, 8);
        gauge.gameObject.AddComponent<ScaleController>();
        Score(gauge, 1000);
        GameObject bar = new GameObject("destruction_level");
        bar.transform.parent = gauge.transform;
        bar.transform.localPosition = new Vector3(0, -3.9f, -0.1f);
        Gui.Quad(bar, 1, 0.2f);
        Sound(bar, "full", 1);
        ScaleFracture fracture = bar.AddComponent<ScaleFracture>();
        fracture.m_leftTopVertex = 2;
        fracture.m_rightTopVertex = 3;
        fracture.m_fullScale = 7.8f;

        Gui.Move(Gui.Button("but_boom", null, ButtonType.BOOM, 0.9f, 0.1f, -10, 4, 2.5f), 0, -10);
        Gui.Move(Gui.Button("but_pause", null, ButtonType.PAUSE, 0.94f, 0.92f, -10, 2, 2), 0, 10);
        Gui.Move(Gui.Button("but_restart", null, ButtonType.RESTART, 0.88f, 0.92f, -10, 2, 2), 0, 10);

        GuiElement no = Gui.Image("no_create_bomb", null, 0.5f, 0.5f, -10, 1.5f, 1.5f);
        no.m_isCreateCollider = false;
        no.m_startVisibled = false;
        Gui.Fade(no, AlphaController.State.INVISIBLE, 4).m_isAutoInvisible = true;

        GuiElement best = Gui.Image("new_high_score", null, 0.5f, 0.8f, -13, 8, 2);
        best.gameObject.AddComponent<Animation>().clip = new AnimationClip("Take 001", 1);
        Sound(best.gameObject, "new_high_score", 1);
        Gui.Text("text_new_high_score", best, "newHighScore", 0, 0, -0.1f);

        GuiElement board = Gui.Image("achievement_board", null, 0.5f, 0.85f, -13, 12, 3);
        Animation anim = board.gameObject.AddComponent<Animation>();
        anim.AddClip(new AnimationClip("show", 0.5f), "show");
        anim.AddClip(new AnimationClip("hide", 0.5f), "hide");
        // ScoreSystem moves the two clips' time and samples them itself, so the component is off.
        anim.enabled = false;
        Sound(board.gameObject, "achievement", 1);
        Gui.Text("text_achiev", board, "achievement", -2, 0, -0.1f);
        Gui.Text("text_num_achiev", board, "", 4, 0, -0.1f);
    }

    /// <summary>The pause menu and the finish window, both hidden until they open.</summary>
    static void Menus()
    {
        GuiElement pause = Gui.Image("menu_pause", null, 0.5f, 0.5f, -12, 14, 12);
        pause.m_startVisibled = false;
        Gui.Text("text_pause", pause, "pause", 0, 4, -0.1f);
        Gui.Button("but_resume", pause, ButtonType.PLAY, 0, 1, -0.1f, 6, 2);
        Gui.Button("restart_menu", pause, ButtonType.RESTART, 0, -2, -0.1f, 6, 2);
        Gui.Button("but_menu_seasons", pause, ButtonType.SELECT_SEASON, 0, -5, -0.1f, 6, 2);
        // The pause option toggles its sign (child 0), which starts off.
        Button option = Gui.Button("but_pause_option", pause, ButtonType.PAUSE_OPTION, 5, 4, -0.1f, 2, 2);
        option.m_indexChildCheckableSign = 0;
        GameObject sign = new GameObject("sign_option");
        sign.transform.parent = option.transform;
        sign.transform.localPosition = new Vector3(0, 0, -0.1f);
        Gui.Quad(sign, 1, 1);
        sign.SetActive(false);
        // The volumes, as in the main menu's options, under the buttons.
        Gui.Slider("sbut_music", Gui.Image("volume_music", pause, 0, -8, -0.1f, 6, 0.8f), ButtonType.MUSIC_VOLUME, 2.5f);
        Gui.Slider("sbut_sound", Gui.Image("volume_sound", pause, 0, -10, -0.1f, 6, 0.8f), ButtonType.SOUND_VOLUME, 2.5f);

        GuiElement finish = Gui.Image("level_finish", null, 0.5f, 0.5f, -12, 22, 18);
        finish.m_startVisibled = false;
        finish.m_elementType = GuiElementType.LEVEL_FINISH;
        UpdateWindowComplete window = finish.gameObject.AddComponent<UpdateWindowComplete>();
        window.m_guiAnimElmNewHeightScoreName = "new_high_score";
        window.m_timeFinalSoundCompleted = window.m_timeFinalSoundFailed = 2.5f;
        Sound(finish.gameObject, "star", 0.5f);
        Sound(finish.gameObject, "completed", 3);
        Sound(finish.gameObject, "failed", 3);
        Gui.Text("levelComplete", finish, "levelComplete", 0, 7, -0.1f);
        for (int i = 0; i < 3; i++)
        {
            Gui.Image((i + 1) + "_star_inactive", finish, -4 + 4 * i, 3.5f, -0.1f, 3, 3).gameObject.name = "pic_star_inactive";
            Gui.Image((i + 1) + "_star_active", finish, -4 + 4 * i, 3.5f, -0.2f, 3, 3).gameObject.name = "pic_star_active";
        }
        Gui.Text("yourScore", finish, "yourScore", -4, 0, -0.1f);
        Gui.Text("realYourScore", finish, "", 4, 0, -0.1f);
        Gui.Text("highScore", finish, "highScore", -4, -2, -0.1f);
        Gui.Text("realHighScore", finish, "", 4, -2, -0.1f);
        Gui.Text("yourPercent", finish, "", 0, 2, -0.1f);
        Gui.Text("minPercent", finish, "minPercent", 0, -1, -0.1f);
        Gui.Button("but_seasons", finish, ButtonType.SELECT_SEASON, -5, -6, -0.1f, 4, 2);
        // Only a restart named "restart_menu" is taken outside play.
        Gui.Button("restart_menu", finish, ButtonType.RESTART, 0, -6, -0.1f, 4, 2);
        Gui.Button("but_next", finish, ButtonType.NEXT_LEVEL, 5, -6, -0.1f, 4, 2);
    }

    /// <summary>The bomb menu, put under the GUI pivot by GuiManager: a button a bomb type with its
    /// charges (one child each) and the score each bomb left over gives.</summary>
    static GameObject BombMenu()
    {
        GuiElement menu = Gui.Element("bomb_buttons", null, 0.93f, 0.5f, -10);
        ButtonLMenu buttons = menu.gameObject.AddComponent<ButtonLMenu>();
        buttons.m_name = "bomb_buttons";
        buttons.m_buttonOffset = 3;
        buttons.m_type = ButtonMenuType.BOMBS;
        menu.gameObject.AddComponent<BombButtonController>().m_prefabFrameOfButton = s_frame;
        Gui.Move(menu, 10, 0);
        for (int t = 0; t < Types.Length; t++)
        {
            Button b = Gui.Button("button_" + s_bombs[t].name, menu, (ButtonType)Types[t], 0, 0, -0.1f, 2.5f, 2.5f);
            b.m_isCheckable = true;
            b.m_limitScale = 0.3f;
            b.m_speedScaleDown = b.m_speedScaleBack = 1;
            BombButton bomb = b.gameObject.AddComponent<BombButton>();
            bomb.m_bombType = Types[t];
            bomb.m_startLocalPosition = new Vector3(0, 0, -0.1f);
            Score(b, 500);
            Sound(b.gameObject, "bonus", 0.3f);
            for (int i = 0; i < 5; i++)
            {
                GameObject charge = new GameObject("charge");
                charge.transform.parent = b.transform;
                charge.transform.localPosition = new Vector3(-1 + 0.5f * i, -1.5f, -0.1f);
                charge.AddComponent<MeshRenderer>();
            }
        }
        return menu.gameObject;
    }

    /// <summary>The frame around the current bomb button; it fades out and in when it moves.</summary>
    static GameObject Frame()
    {
        GameObject go = new GameObject("frame");
        Gui.Quad(go, 3, 3);
        AlphaController alpha = go.AddComponent<AlphaController>();
        alpha.m_speed = 6;
        alpha.m_isAutoRenderer = true;
        FrameBombButton frame = go.AddComponent<FrameBombButton>();
        frame.m_relPosition = new Vector3(0, 0, 0.05f);
        frame.m_defLocalScale = new Vector3(0.2f, 0.2f, 0);
        return go;
    }

    /// <summary>A text that pops up, grows and goes: a score ("+N") over its owner, or a combo.</summary>
    static GameObject Popup(string name, string text, float time)
    {
        TextArea t = Gui.Text(name, null, "", 0, 0, -10);
        t.m_text = text;
        GuiElement e = t.GetComponent<GuiElement>();
        e.m_autoParentCorePivot = false;
        e.m_isLocalPosition = true;
        e.m_position = new Vector3(0, 1.5f, -0.5f);
        t.gameObject.AddComponent<ScaleController>().m_time = time;
        return t.gameObject;
    }

    /// <summary>The score an element gives, shown by a pop-up over it.</summary>
    static void Score(Component owner, int points)
    {
        AddScore add = owner.gameObject.AddComponent<AddScore>();
        add.m_addScore = points;
        add.m_isCameraParent = true;
        add.m_prefabWillCreate = Engine.MakePrefab(() => Popup("add_score", "+" + points, 1));
    }

    static GameObject Bomb(BombType type, string name, float power, float radius)
    {
        GameObject go = new GameObject(name);
        Gui.Quad(go, 1, 1);
        go.AddComponent<MeshCollider>();
        go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        GameObject look = Child(go, name + "_look");
        BombExplosionController explosion = go.AddComponent<BombExplosionController>();
        explosion.m_immediatelyExplode = type != BombType.BOMB;
        if (type == BombType.BOMB)
        {
            // The bomb burns its fuse before it goes off.
            explosion.m_animatedObject = Child(go, "fuse");
            explosion.m_animatedObject.AddComponent<Animation>().clip = new AnimationClip("fuse", 1.5f);
        }
        go.AddComponent<DamageController>();
        Sound(go, "explosion", 1);
        Sound(go, "impact", 0.3f);
        if (type == BombType.BOMB) Sound(go, "fuze", 1.5f);
        Particles(go, "explosion");
        Particles(go, "impact");
        Bomb bomb = go.AddComponent<Bomb>();
        bomb.m_type = type;
        bomb.m_meshRenderer = look;
        bomb.m_isDestroyAfterExplosion = true;
        bomb.m_soundExpName = "explosion";
        bomb.m_soundImpactName = "impact";
        bomb.m_power = power;
        bomb.m_radius = radius;
        bomb.m_deltaDamage = 20;
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>A block of the kind, 4 by 2 by 2, tagged for the camera's framing.</summary>
    static Block Block(int kind, Vector3 position)
    {
        GameObject go = new GameObject(KindNames[kind]);
        go.tag = "Block";
        Box(go, Vector3.one);
        go.transform.position = position;
        go.transform.localScale = new Vector3(4, 2, 2);
        go.AddComponent<MeshCollider>();
        go.AddComponent<Rigidbody>().mass = Mass[kind];
        go.AddComponent<DynamicMassController>().m_multiplyMass = 3;
        Damage(go, LevelDamage[kind]);
        Sound(go, "fracture", 1);
        Sound(go, "impact", 0.3f);
        Particles(go, "dust");
        Block block = go.AddComponent<Block>();
        block.m_blockType = (Block.BlockType)kind;
        block.m_meshBrokenPrefab = s_broken[kind];
        block.m_particleSystemFrag = s_dust;
        block.m_soundFractureName = "fracture";
        block.m_soundImpactName = "impact";
        block.m_fragmentFractureClips = new AudioClip[] { new AudioClip("piece_fracture", 0.5f) };
        block.m_fragmentImpactClips = new AudioClip[] { new AudioClip("piece_impact", 0.3f) };
        block.m_speedFragExpBomb = 3;
        block.m_speedFragExpBombRnd = 2;
        return block;
    }

    /// <summary>How much the object takes from blasts and hits, and gives when it hits.</summary>
    static void Damage(GameObject go, float level)
    {
        DamageController damage = go.AddComponent<DamageController>();
        damage.m_levelDamage = level;
        damage.m_impactDeltaDamage = 6;
        damage.m_selfImpactDynMinCForce = 2;
        damage.m_selfImpactGroundMinCForce = 1000;
        go.AddComponent<DamageControllerStay>().m_deltaSelfImpactDynDeltaDamage = 0.5f;
    }

    /// <summary>The pieces a block breaks into: two across and two up, waiting far off until it breaks.</summary>
    static GameObject Broken(string name)
    {
        GameObject root = new GameObject(name + "_broken");
        root.transform.position = new Vector3(-1000, 0, 0);
        for (int i = 0; i < 4; i++)
        {
            GameObject piece = new GameObject("piece");
            piece.transform.parent = root.transform;
            piece.transform.localPosition = new Vector3(i % 2 * 0.5f - 0.25f, i / 2 * 0.5f - 0.25f, 0);
            Box(piece, new Vector3(0.5f, 0.5f, 1));
        }
        return root;
    }

    static void Bonus(Vector3 position, BombType type)
    {
        GameObject go = new GameObject("bonus_box");
        Box(go, Vector3.one);
        go.transform.position = position;
        go.transform.localScale = new Vector3(2, 2, 2);
        go.AddComponent<MeshCollider>();
        go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
        go.AddComponent<DynamicMassController>().m_multiplyMass = 3;
        Damage(go, 2);
        Sound(go, "fracture", 1);
        Sound(go, "impact", 0.3f);
        Particles(go, "dust");
        BonusBox box = go.AddComponent<BonusBox>();
        box.m_bombType = type;
        box.m_prefabBomb = s_icon;
        box.m_beginScale = 0.5f;
        box.m_finishScale = 1;
        box.m_moveSpeedToButton = 4;
        box.m_soundFractureName = "fracture";
        box.m_soundImpactName = "impact";
    }

    /// <summary>A box mesh of the size, centred on the object.</summary>
    static void Box(GameObject go, Vector3 size)
    {
        Vector3[] corners = new Vector3[8];
        for (int i = 0; i < 8; i++)
            corners[i] = new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2);
        Mesh mesh = new Mesh();
        mesh.vertices = corners;
        go.AddComponent<MeshFilter>().mesh = mesh;
        go.AddComponent<MeshRenderer>().material = new Material { name = go.name };
    }

    static void Sound(GameObject go, string name, float length)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(name, length);
        SoundSource sound = go.AddComponent<SoundSource>();
        sound.m_name = name;
        sound.m_audioSource = source;
    }

    static void Particles(GameObject go, string name)
    {
        ParticleSystemController particles = go.AddComponent<ParticleSystemController>();
        particles.m_name = name;
        particles.m_particleSystemPrefab = new GameObject[] { s_dust };
    }
}
