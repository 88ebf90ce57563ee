using UnityEngine;
using Xunit;

/// <summary>The game's classes on the engine stand-in: prefs kept in a file, GUI placed by screen fractions.</summary>
public class EngineTests : GameTest
{
    [Fact]
    public void AchievementCountersLastInThePrefsFile()
    {
        AchievementDataBase data = new AchievementDataBase();
        int bombs = data.addData("bombs_exploded");
        data.incrementCountInData(bombs, 3);
        data.saveData();
        PlayerPrefs.Save();

        Engine.SetPrefsFile(m_prefsFile);
        AchievementDataBase next = new AchievementDataBase();
        next.addData("bombs_exploded");
        next.restoreData();
        Assert.Equal(3, next.getCountFromData(0));
    }

    [Fact]
    public void GuiElementStandsAtItsScreenFractionUnderTheCamera()
    {
        GuiElement element = null;
        Engine.RegisterScene("gui", () =>
        {
            GameObject cam = new GameObject("camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>().orthographicSize = 5;
            cam.transform.position = new Vector3(2, 1, -10);
            element = new GameObject("element").AddComponent<GuiElement>();
            element.m_position = new Vector3(0.75f, 0.5f, 0);
        });
        Engine.LoadScene("gui");
        element.removed();

        // 5 world units for half the height, 5 * 1024 / 768 for half the width.
        Assert.Equal(2 + 0.5f * 5 * 1024 / 768f, element.transform.position.x, 3);
        Assert.Equal(1, element.transform.position.y, 3);
    }
}
