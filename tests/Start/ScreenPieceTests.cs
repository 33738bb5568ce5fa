/*
 * Tests of the pieces screens are built from, made with Scene helpers inside Host.Build and tapped
 * through screen points or by name.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The pieces screens are made of: buttons and touch areas, the alert, and the level list with
/// its toggle and scrolling background.
/// </summary>
public class ScreenPieceTests : LevelTest
{
    /// <summary>
    /// Adds a camera so that built objects get screen positions and receive taps.
    /// </summary>
    void Camera()
    {
        Host.Build(() => Scene.Camera(Scene.Object("Camera"), true));
    }

    [Fact]
    public void AButtonTapsOnAPressAndReleaseInsideItWhileEnabled()
    {
        Camera();
        PPButton button = null;
        PPOpacityController cover = null;
        Host.Build(() =>
        {
            button = Scene.Button<PPButton>("Button", null, 0, 0);
            button.buttonTag = "t";
            cover = Scene.Panel("Cover", null, 10, 1, true);
        });
        var taps = 0;
        button.Tap = b => taps += b.Tag == "t" ? 1 : 0;
        var inside = Host.ScreenPoint(button.gameObject);

        // The first tap lands on the cover panel over the button and is swallowed. The second
        // reaches the button once the cover is hidden. A press released 200 pixels away and a tap
        // while disabled don't count, so one tap remains.
        Host.Tap(inside);
        cover.opacity = 0;
        Host.Tap(inside);
        Host.SetMouse(true, inside);
        Host.Frame();
        Host.SetMouse(false, inside + new Vector2(200, 0));
        Host.Frame();
        button.IsEnabled = false;
        Host.Tap(inside);
        Assert.Equal(1, taps);
    }

    [Fact]
    public void AnAlertWrapsItsMessageAndClosesOnOk()
    {
        Camera();
        AlertPopup.Create(10, "The chest is locked and its key lies somewhere in the forest.");
        Host.Frames(10);

        // The alert wraps the message onto two lines at a word boundary.
        Assert.Equal("The chest is locked and its key\nlies somewhere in the forest.", Find<TextMesh>("AlertMessage").text);
        Tap("AlertOk", 10);
        Assert.Null(Host.Find("AlertPopup(Clone)"));
    }

    [Fact]
    public void TheLevelListTogglesScrollsLoadsLevelsAndStartsBattles()
    {
        Load("levels", 45);
        var background = Find<PPBackground>("LevelsBackground");
        // After 45 frames the background's uv area has moved to between 0.07 and 0.08, and the
        // mesh uvs follow it, so the background scrolls.
        Assert.InRange(background.uvArea.x, 0.07f, 0.08f);
        Assert.InRange(background.GetComponent<MeshFilter>().sharedMesh.uv[1].x, 1.07f, 1.08f);
        // The toggle hides the level list, and a second tap shows it again, so splash can be
        // tapped.
        Tap("Toggle", 1);
        Assert.Null(Host.Find("splash"));
        Tap("Toggle", 1);
        Tap("splash", 1);
        Assert.Equal("splash", Application.loadedLevelName);

        Load("levels");
        Tap("battle", 15);
        Assert.Equal("battle", Application.loadedLevelName);
    }
}
