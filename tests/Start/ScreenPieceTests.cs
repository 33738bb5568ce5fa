using UnityEngine;
using Xunit;

/// <summary>
/// The pieces screens are made of: buttons and touch areas, the alert, the level list, and the
/// small behaviours.
/// </summary>
public class ScreenPieceTests : LevelTest
{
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

        Assert.Equal("The chest is locked and its key\nlies somewhere in the forest.", Find<TextMesh>("AlertMessage").text);
        Tap("AlertOk", 10);
        Assert.Null(Host.Find("AlertPopup(Clone)"));
    }

    [Fact]
    public void TheLevelListLoadsLevelsAndStartsBattles()
    {
        Load("levels");
        Tap("splash", 1);
        Assert.Equal("splash", Application.loadedLevelName);

        Load("levels");
        Tap("battle", 15);
        Assert.Equal("battle", Application.loadedLevelName);
    }

    [Fact]
    public void SmallBehavioursDoTheirWork()
    {
        Camera();
        GameObject toggled = null, particles = null;
        BackgroundUVScroll scroll = null;
        OpacityPulse pulse = null;
        PPTextMesh version = null;
        Host.Build(() =>
        {
            var disabler = Scene.Button<PPButton>("Toggle", null, 0, 0).gameObject.AddComponent<Disabler>();
            disabler.disables = new[] { toggled = Scene.Object("Toggled") };
            disabler.disabled = true;
            scroll = Scene.Object("Scroll").AddComponent<BackgroundUVScroll>();
            scroll.background = scroll.gameObject.AddComponent<PPBackgroundArea>();
            scroll.speed = new Vector2(0.5f, 0);
            particles = Scene.Object("Sparks");
            particles.AddComponent<ParticleSystem>().duration = 0.5f;
            particles.AddComponent<DestroyParticles>();
            pulse = Scene.Object("Pulse").AddComponent<OpacityPulse>();
            pulse.target = pulse.gameObject.AddComponent<PPOpacityController>();
            var bundle = Scene.Object("Version").AddComponent<BundleVersion>();
            bundle.textMesh = version = Scene.Text("VersionText", null, 0, 0, "?");
        });
        Host.Frame();
        Assert.False(toggled.activeSelf);
        Assert.Equal(string.Empty, version.text);

        Tap("Toggle", 13);
        Assert.True(toggled.activeSelf);
        Assert.False(particles);
        Assert.InRange(pulse.target.opacity, pulse.minOpacity, pulse.maxOpacity - 0.1f);
        Host.Frames(45);
        Assert.InRange(scroll.background.uvArea.x, 0.01f, 0.02f);
        Assert.InRange(scroll.background.GetComponent<MeshFilter>().sharedMesh.uv[1].x, 1.01f, 1.02f);
        pulse.enabled = false;
        var held = pulse.target.opacity;
        Host.Frames(5);
        Assert.Equal(held, pulse.target.opacity);
    }
}
