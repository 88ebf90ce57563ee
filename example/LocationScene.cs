// The host's part: the location scene (season and level select) as its scene file holds it: the
// rig, LocationInputListener and the elements it looks up by name. The fade screen and its
// captions come from the rig's single-load prefab. Screen pixels of the buttons (1024x768):
// seasons village 205,384, city 512,384, forest 819,384; level slots 205/410/614/819 at y 486
// (slots 1-4) and y 282 (slots 5-8); back 82,707.
using UnityEngine;

public static class LocationScene
{
    public static void Build()
    {
        Gui.Rig().AddComponent<LocationInputListener>();

        // The seasons, one button a pack named as the pack, each with the lock that shows while
        // the pack is closed; the panel slides off to the left when a season opens.
        GuiElement seasons = Gui.Element("select_seasons", null, 0.5f, 0.5f, 0);
        Gui.Move(seasons, -40, 0);
        for (int i = 0; i < Persistent.Packs.Length; i++)
        {
            Button season = Gui.Button(Persistent.Packs[i], seasons, ButtonType.SELECT_SEASON, -12 + 12 * i, 0, -0.1f, 8, 8);
            Part("lock", season, 0, 0, 3).AddComponent<ScaleController>();
        }

        // A level grid a pack waits off screen to the right and slides in; it has more slots
        // than a pack has levels. A slot holds its number (the first child element) and stars.
        foreach (string pack in Persistent.Packs)
        {
            GuiElement grid = Gui.Element(pack + "_levels", null, 1.5f, 0.5f, 0);
            Gui.Move(grid, -40, 0);
            for (int i = 0; i < 8; i++)
            {
                Button slot = Gui.Button("select_" + (i + 1), grid, ButtonType.SELECT_LEVEL, -12 + 8 * (i % 4), i < 4 ? 4 : -4, -0.1f, 6, 6);
                Gui.Text("text_but_numLevel", slot, "", 0, 0.5f, -0.1f);
                for (int s = 1; s <= 3; s++)
                {
                    Part("star0" + s + "_active", slot, 1.5f * (s - 2), -2, 1);
                    Part("star0" + s + "_inactive", slot, 1.5f * (s - 2), -2, 1);
                }
            }
        }

        Gui.Move(Gui.Button("but_back", null, ButtonType.BACK, 0.08f, 0.92f, -2, 4, 2), -10, 0);
    }

    /// <summary>A picture on an element that is not an element itself (no collider of its own).</summary>
    static GameObject Part(string name, Component parent, float x, float y, float size)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, -0.1f);
        Gui.Quad(go, size, size);
        return go;
    }
}
