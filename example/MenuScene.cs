// The host's part: the main menu scene as its scene file holds it: the rig, MainMenuInputListener
// and the elements it looks up by name, with the inspector values it reads. Screen pixels of the
// buttons (1024x768): play 512,422; options 358,269; credits 666,269; share 61/123/184,61; full
// version 512,154 (free edition); back 82,707; in the options panel: music knob 512,486, sound
// knob 512,384 (each slides 64 px either way), reset 512,256, yes 410,307, no 614,307.
using UnityEngine;

public static class MenuScene
{
    public static void Build()
    {
        MainMenuInputListener menu = Gui.Rig().AddComponent<MainMenuInputListener>();
        menu.m_menuOptiosName = "menu_options";
        menu.m_backButtonName = "but_back";
        menu.m_moveGuiElementNames = new string[] { "game_title", "but_play", "but_options", "but_credits",
            "but_facebook", "but_twitter", "but_vk", "but_appstore", "but_jalnolia_menu" };

        GuiElement title = Gui.Image("game_title", null, 0.5f, 0.8f, 0, 20, 6);
        Gui.Move(title, 0, 20);
        Gui.Image("pic_free", title, 8, -2.5f, -0.1f, 4, 1.5f);
        Gui.Move(Gui.Button("but_play", null, ButtonType.SELECT_SEASON, 0.5f, 0.55f, 0, 8, 3), 0, -30);
        Gui.Move(Gui.Button("but_options", null, ButtonType.MENU_OPTION, 0.35f, 0.35f, 0, 6, 2.5f), 0, -30);
        Gui.Move(Gui.Button("but_credits", null, ButtonType.CREDITS_INFO, 0.65f, 0.35f, 0, 6, 2.5f), 0, -30);
        Gui.Move(Gui.Button("but_appstore", null, ButtonType.GET_FULL, 0.5f, 0.2f, 0, 8, 2.5f), 0, -30);
        Gui.Move(Gui.Button("but_jalnolia_menu", null, ButtonType.JALNOLIA_LINK, 0.9f, 0.08f, 0, 4, 2), 0, -30);
        Gui.Move(Gui.Button("but_facebook", null, ButtonType.SHARE_FACEBOOK, 0.06f, 0.08f, 0, 2, 2), 0, -30);
        Gui.Move(Gui.Button("but_twitter", null, ButtonType.SHARE_TWITTER, 0.12f, 0.08f, 0, 2, 2), 0, -30);
        Gui.Move(Gui.Button("but_vk", null, ButtonType.SHARE_VK, 0.18f, 0.08f, 0, 2, 2), 0, -30);
        Gui.Move(Gui.Button("but_back", null, ButtonType.BACK, 0.08f, 0.92f, -2, 4, 2), -10, 0);
        Achievements.MenuButtons(menu);

        // The options panel waits off screen to the right; MainMenuInputListener fades between its
        // two sets: the options (title, volumes, reset) and the reset question.
        GuiElement options = Gui.Image("menu_options", null, 0.5f, 0.5f, -1, 24, 22);
        options.m_startVisibled = false;
        Gui.Move(options, 40, 0);
        Gui.Fade(Gui.Text("text_option", options, "options", 0, 9, -0.1f), AlphaController.State.INVISIBLE, 4);
        GuiElement music = Gui.Image("volume_music", options, 0, 4, -0.1f, 6, 0.8f);
        Gui.Fade(music, AlphaController.State.VISIBLE, 4);
        Gui.Slider("sbut_music", music, ButtonType.MUSIC_VOLUME, 2.5f);
        GuiElement sound = Gui.Image("volume_sound", options, 0, 0, -0.1f, 6, 0.8f);
        Gui.Fade(sound, AlphaController.State.VISIBLE, 4);
        Gui.Slider("sbut_sound", sound, ButtonType.SOUND_VOLUME, 2.5f);
        Gui.Fade(Gui.Button("but_reset_game", options, ButtonType.RESET_GAME, 0, -5, -0.1f, 8, 2), AlphaController.State.VISIBLE, 4);
        Gui.Fade(Gui.Text("text_reset1", options, "resetQuestion1", 0, 5, -0.1f), AlphaController.State.INVISIBLE, 4);
        Gui.Fade(Gui.Text("text_reset2", options, "resetQuestion2", 0, 3, -0.1f), AlphaController.State.INVISIBLE, 4);
        Gui.Fade(Gui.Button("but_yes", options, ButtonType.YES, -4, -3, -0.1f, 4, 2), AlphaController.State.INVISIBLE, 4);
        Gui.Fade(Gui.Button("but_no", options, ButtonType.NO, 4, -3, -0.1f, 4, 2), AlphaController.State.INVISIBLE, 4);

        GuiElement credits = Gui.Image("credits_info", null, 0.5f, 0.5f, -1, 24, 20);
        credits.m_startVisibled = false;
        Gui.Fade(credits, AlphaController.State.INVISIBLE, 2);
        Gui.Text("credits_1", credits, "credits1", 0, 4, -0.1f);
        Gui.Text("credits_2", credits, "credits2", 0, 1, -0.1f);
        Gui.Text("credits_3", credits, "credits3", 0, -2, -0.1f);

        GuiElement logo = Gui.Image("screen_logo", null, 0.5f, 0.5f, -4, 42, 32);
        logo.m_startVisibled = false;
        Gui.Fade(logo, AlphaController.State.INVISIBLE, 2);
    }
}
