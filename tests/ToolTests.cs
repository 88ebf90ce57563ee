/*
 * Two xUnit tests run a ScreenCapture and a DebugDrawer through real frames with the inherited
 * Frames helper, then check the files on disk and the lines in Gizmos.s_lines.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The developer's tools: the screenshot box and the debug lines.</summary>
public class ToolTests : GameTest
{
    [Fact]
    public void TickedCaptureBoxSavesOneScreenshotAndClearsItself()
    {
        // A unique folder keeps runs apart, and the trailing slash is needed because file paths
        // are joined by plain concatenation.
        string folder = Path.Combine(Path.GetTempPath(), "capture-" + System.Guid.NewGuid() + "/");
        Directory.CreateDirectory(folder);
        ScreenCapture capture = new GameObject("capture").AddComponent<ScreenCapture>();
        capture.path = folder;
        capture.name = "level";
        capture.Capture = true;
        Frames(1);

        Assert.True(File.Exists(folder + "level.png"));
        Assert.False(capture.Capture);
        File.Delete(folder + "level.png");
        // Showing no file returns proves the cleared Capture flag stops further saves.
        Frames(1);
        Assert.False(File.Exists(folder + "level.png"));
        Directory.Delete(folder);
    }

    [Fact]
    public void DebugLinesAreDrawnEachFrameUntilCleared()
    {
        DebugDrawer drawer = new GameObject("debug").AddComponent<DebugDrawer>();
        drawer.addLine(Vector3.zero, Vector3.up);
        drawer.addLine(Vector3.zero, Vector3.right, Color.white);
        Frames(2);
        // The colorless line is expected in blue.
        Assert.Equal(new[] { (Vector3.zero, Vector3.up, Color.blue), (Vector3.zero, Vector3.right, Color.white) }, Gizmos.s_lines.ToArray());

        drawer.clear();
        Frames(1);
        Assert.Empty(Gizmos.s_lines);
    }
}
