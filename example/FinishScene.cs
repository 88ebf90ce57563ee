// The host's part: the scene after the last level of the last pack, as its scene file holds it,
// in the paid and the free edition: the rig, FinalInputListener and the elements it looks up: the
// overall score, PLAY (back to the main menu) and, in the free scene, GET_FULL (the store link).
// Screen pixels (1024x768): play 512,256; full version 512,154.
using UnityEngine;

public static class FinishScene
{
    public static void Register()
    {
        Engine.RegisterScene(Persistent.Finish, () => Build(false));
        Engine.RegisterScene(Persistent.FinishFree, () => Build(true));
    }

    public static void Build(bool free)
    {
        Gui.Rig().AddComponent<FinalInputListener>().m_overallScoreElementName = "text_overall_score";
        Gui.Text("text_game_complete", null, "gameComplete", 0.5f, 0.8f, 0);
        Gui.Text("text_overall", null, "overallScore", 0.4f, 0.6f, 0);
        Gui.Text("text_overall_score", null, "", 0.7f, 0.6f, 0);
        Gui.Button("but_play", null, ButtonType.PLAY, 0.5f, 0.33f, 0, 8, 3);
        if (free) Gui.Button("but_get_full", null, ButtonType.GET_FULL, 0.5f, 0.2f, 0, 8, 2.5f);
    }
}
