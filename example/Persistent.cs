// The host's part: the assets that scenes share, as the project would hold them: the persistent
// prefab that Initialiser spawns (the managers that live across scenes), the fade screen that
// GuiManager adds once and keeps, the button click, the music of the menus and of each pack.
using UnityEngine;

public static class Persistent
{
    // Scene names, as LevelSystem loads them.
    public const string Menu = "main_menu", Location = "location", Finish = "finish", FinishFree = "finish_free";
    public static readonly string[] Packs = { "village", "city", "forest" };

    public static GameObject Prefab, FadePrefab, ClickPrefab, MenuMusicPrefab;
    public static GameObject[] PackMusicPrefabs;

    public static void Build(bool free)
    {
        ClickPrefab = Engine.MakePrefab(() => Sound("snd_button", 0.2f));
        MenuMusicPrefab = Engine.MakePrefab(() => Sound("menu_music", 60));
        PackMusicPrefabs = System.Array.ConvertAll(Packs, p => Engine.MakePrefab(() => Sound(p + "_music", 60)));
        FadePrefab = Engine.MakePrefab(FadeScreen);
        Prefab = Engine.MakePrefab(() => Managers(free));
    }

    static GameObject Sound(string name, float length)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<AudioSource>().clip = new AudioClip(name, length);
        return go;
    }

    /// <summary>The black screen LevelSystem fades in and out around each load, with its captions.</summary>
    static GameObject FadeScreen()
    {
        GuiElement e = Gui.Element("black_screen", null, 0, 0, 0);
        e.m_isLocalPosition = true;
        e.m_position = new Vector3(0, 0, -6);
        e.m_isAutoDestroy = false;
        e.m_startVisibled = false;
        e.gameObject.AddComponent<GuiQuad>();
        e.renderer.material = new Material { name = "black_screen", mainTexture = Gui.Blank, color = new Color(0, 0, 0, 0) };
        AlphaController fade = Gui.Fade(e, AlphaController.State.INVISIBLE, 6);
        fade.m_isAutoRenderer = false;
        Gui.Text("text_level", e, "level", 0, 3, -0.1f);
        Gui.Text("text_loading", e, "loading", 0, 0, -0.1f);
        Gui.Text("text_hs_level", e, "highScore", -2, -3, -0.1f);
        Gui.Text("text_hs_value", e, "", 4, -3, -0.1f);
        return e.gameObject;
    }

    /// <summary>One object, tagged for Initialiser's check, holding every manager that lives across scenes.</summary>
    static GameObject Managers(bool free)
    {
        GameObject go = new GameObject("single_load_scripts");
        go.tag = "SingleLoad";

        LevelSystem levels = go.AddComponent<LevelSystem>();
        levels.m_guiElementName = "black_screen";
        levels.m_textAreaLevelName = "text_level";
        levels.m_textAreaLoadingName = "text_loading";
        levels.m_textAreaHSLevelName = "text_hs_level";
        levels.m_textAreaRHSLevelName = "text_hs_value";
        levels.m_menuLevelName = Menu;
        levels.m_locationLevelName = Location;
        levels.m_finishLevelName = Finish;
        levels.m_finishLevelNameFree = FinishFree;
        levels.m_pathBundleFolder = "bundles/";
        levels.m_pathBundleFolderForFree = "bundles_free/";
        levels.m_bundleLevelNames = Packs;
        levels.m_firstBundleName = Packs[0];
        levels.m_delayLoadNoLevel = 1;
        levels.m_delayLoadLevel = 2;
        levels.m_isFreeVersion = free;
        levels.m_getFullLink = "https://store.example/full-version";
        levels.m_androidGetFullLink = "https://play.example/full-version";
        // 6 levels a pack, 3 in the free edition.
        levels.fullLevelCount = new int[] { 6, 6, 6 };
        levels.freeLevelCount = new int[] { 3, 3, 3 };
        // The extra object LevelSystem creates in the free edition: the ad service's (a placeholder).
        levels.createPrafabs = new GameObject[] { Engine.MakePrefab(() => new GameObject("ad_service")) };
        levels.m_prevLevelName = "";

        go.AddComponent<SaveSystem>();

        SoundManager sound = go.AddComponent<SoundManager>();
        sound.m_speedOnVolume = 1;
        sound.m_speedOffVolume = 1;
        // The menus share one music, each pack has its own. Under the finish jingle the music
        // quiets to a fifth in 0.4 s, and comes back in 0.8 s.
        sound.m_speedReductionVolume = 2;
        sound.m_speedIncreaseVolume = 1;
        sound.m_levelNames = new string[] { Menu, Location };
        sound.m_musicPrefabsForLevel = new GameObject[] { MenuMusicPrefab, MenuMusicPrefab };
        sound.m_bundleLevelNames = Packs;
        sound.m_musicPrefabsForBundles = PackMusicPrefabs;

        LanguageManager language = go.AddComponent<LanguageManager>();
        language.m_pathFiles = new string[] { "xml/language_english_tag" };
        language.m_currentLanguage = "english";

        go.AddComponent<FontManager>().m_defaulFontName = "eng";
        Font font = go.AddComponent<Font>();
        font.m_name = "eng";
        font.m_filePath = "xml/font_eng";
        // font_eng.xml's cells: 32x32 pixels, 10 across and 8 down; a glyph is 0.8 world units.
        font.m_frameWidth = 32;
        font.m_frameHeight = 32;
        font.m_frameCount = 80;
        font.m_size = new Vector2(0.8f, 0.8f);
        font.m_kerning = 1;
        font.m_material = new Material { name = "font_eng", mainTexture = new Texture2D(320, 256) };

        go.AddComponent<UnityGameCenter>();
        go.AddComponent<GoogleGameServiceController>();
        return go;
    }
}
