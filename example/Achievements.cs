// The host's part for achievements: the main menu's ACHIEVEMENTS and LEADERBOARDS buttons (Google
// Play's screens), and the layouts of the last two forest levels, where bombs under a metal block
// throw it up through a tower of glass, for the combo achievements. Screen pixels (1024x768):
// achievements 205,154, leaderboards 819,154.
using System.Collections.Generic;

public static class Achievements
{
    /// <summary>The two buttons below options and credits; they leave with the other menu buttons.</summary>
    public static void MenuButtons(MainMenuInputListener menu)
    {
        Gui.Move(Gui.Button("but_achievements", null, ButtonType.ACHIEVEMENTS, 0.2f, 0.2f, 0, 6, 2.5f), 0, -30);
        Gui.Move(Gui.Button("but_leaderboards", null, ButtonType.LEADERBOARDS, 0.8f, 0.2f, 0, 6, 2.5f), 0, -30);
        List<string> moved = new List<string>(menu.m_moveGuiElementNames);
        moved.Add("but_achievements");
        moved.Add("but_leaderboards");
        menu.m_moveGuiElementNames = moved.ToArray();
    }

    /// <summary>A metal block on the ground under 14 glass blocks (forest level 5) or 23 (level 6);
    /// null for the other levels.</summary>
    public static string Layout(string level)
    {
        int glass = level == "forest_level_05" ? 14 : level == "forest_level_06" ? 23 : 0;
        if (glass == 0) return null;
        string layout = "m";
        for (int i = 0; i < glass; i++) layout += "/g";
        return layout;
    }
}
