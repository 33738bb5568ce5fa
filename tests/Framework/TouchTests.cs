/*
 * Tests for PPTouchManager create an orthographic main camera with a half-height of 384 and two
 * layers: near, created with 10, takes only points left of x = 0, and far, created with 100, takes
 * everything. Each test sets touches, the mouse or keys on the host, runs frames, and reads the
 * PPTouchInfo objects each layer holds. Those objects keep updating from later input and leave
 * their layer one frame after they end.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Touch input: PPTouchManager hands touches, the mouse and the hover to its layers, nearest
/// first, and PPTouchInfo handles share a touch, one of them maybe exclusively.
/// </summary>
public class TouchTests : EngineTest
{
    readonly PPTouchManager manager;
    readonly PPTouchLayer near, far;

    public TouchTests()
    {
        var cam = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        cam.orthographicSize = 384;
        manager = PPTouchManager.current;
        far = manager.CreateLayer(100);
        near = manager.CreateLayer(10);
        // Only world points with negative x fall in near, so a touch at screen x 100 goes to near
        // and one at 900 falls through to far.
        near.AreaCheckDelegate = p => p.x < 0;
    }

    [Fact]
    public void TouchesGoToTheNearestLayerThatTakesThemAndFollowTheInput()
    {
        Host.SetTouches(new Touch(1, new Vector2(100, 100), TouchPhase.Began), new Touch(2, new Vector2(900, 100), TouchPhase.Began));
        Host.Frame();
        var left = near.Touches[0];
        var right = far.Touches[0];
        Assert.Single(near.Touches);
        // Screen (100,100) maps to world (-412,-284), that is 100 - 512 and 100 - 384, and 900
        // maps to 388, so screen points are measured from the centre of a 1024 by 768 view.
        Assert.Equal(new Vector2(-412, -284), left.Position);
        Assert.Equal(PPTouchState.Began, right.State);

        Host.SetTouches(new Touch(1, new Vector2(110, 120), TouchPhase.Moved), new Touch(2, new Vector2(950, 100), TouchPhase.Stationary));
        Host.Frame();
        Assert.Equal(PPTouchState.Moved, left.State);
        Assert.Equal(new Vector2(-402, -264), left.Position);
        // ScreenOrigin keeps the screen point where the touch began, while Position follows the
        // input.
        Assert.Equal(new Vector2(100, 100), left.ScreenOrigin);
        Assert.Equal(PPTouchState.Stationary, right.State);
        Assert.Equal(new Vector2(388, -284), right.Position);

        Host.SetTouches(new Touch(1, new Vector2(120, 120), TouchPhase.Ended), new Touch(2, new Vector2(950, 100), TouchPhase.Canceled));
        Host.Frame();
        Assert.Equal(PPTouchState.Ended, left.State);
        Assert.Equal(new Vector2(-392, -264), left.Position);
        Assert.Equal(PPTouchState.Canceled, right.State);
        // One frame after Ended and Canceled, both touches have left their layers.
        Host.Frame();
        Assert.Empty(near.Touches);
        Assert.Empty(far.Touches);
    }

    [Fact]
    public void TheMouseClicksAndHoversOnEnabledLayersAndEscapeCancelsTheNearest()
    {
        // With no button held, the mouse makes a hover on the layer under it; moving across ends
        // near's hover and starts one on far.
        Host.SetMouse(false, new Vector2(100, 100));
        Host.Frame();
        var hover = near.Hover;
        Assert.Equal(PPTouchState.Began, hover.State);
        Host.Frame();
        Assert.Equal(PPTouchState.Stationary, hover.State);
        Host.SetMouse(false, new Vector2(900, 100));
        Host.Frame();
        Assert.Equal(PPTouchState.Ended, hover.State);
        Assert.Equal(new Vector2(388, -284), far.Hover.Position);

        // A disabled layer gets neither clicks nor hover, so the press at 100 goes to far.
        near.IsEnabled = false;
        Host.SetMouse(true, new Vector2(100, 100));
        Host.Frame();
        var click = far.Touches[0];
        Assert.Equal(PPTouchState.Began, click.State);
        Assert.Null(near.Hover);
        Host.SetMouse(true, new Vector2(110, 100));
        Host.Frame();
        Assert.Equal(PPTouchState.Moved, click.State);
        Assert.Equal(new Vector2(-402, -284), click.Position);
        // A held mouse that does not move reports Stationary.
        Host.Frame();
        Assert.Equal(PPTouchState.Stationary, click.State);
        Host.SetMouse(false, new Vector2(120, 100));
        Host.Frame();
        Assert.Equal(PPTouchState.Ended, click.State);
        Assert.Equal(new Vector2(-392, -284), click.Position);
        Assert.Null(near.Hover);
        Assert.NotNull(far.Hover);

        // Escape cancels only the nearest enabled layer, and only for one frame.
        Host.KeyUp(KeyCode.Escape);
        Host.Frame();
        Assert.True(far.Canceled);
        near.IsEnabled = true;
        Host.KeyUp(KeyCode.Escape);
        Host.Frame();
        Assert.True(near.Canceled);
        Assert.False(far.Canceled);
        Host.Frame();
        Assert.False(near.Canceled);
    }

    [Fact]
    public void AReleasedLayerTakesNothingMore()
    {
        PPTouchManager.ReleaseLayer(near);
        PPTouchManager.ReleaseLayer(manager.groundLayer);

        Host.SetTouches(new Touch(1, new Vector2(100, 100), TouchPhase.Began));
        Host.Frame();
        Assert.Null(near.Manager);
        Assert.Single(far.Touches);
        // Once far rejects every point, the touch falls through to the manager's ground layer.
        far.AreaCheckDelegate = p => false;
        Host.SetTouches(new Touch(2, new Vector2(100, 100), TouchPhase.Began));
        Host.Frame();
        Assert.Single(manager.groundLayer.Touches);
    }

    [Fact]
    public void AnExclusiveHandleCancelsTheTouchForTheOthersUntilReleased()
    {
        Host.SetTouches(new Touch(1, new Vector2(100, 100), TouchPhase.Began));
        Host.Frame();
        var touch = near.Touches[0];
        // Retain gives a second handle on the same touch. RetainExclusive then shows Canceled to
        // every other handle and refuses new ones, while the exclusive handle keeps the real
        // state.
        var held = touch.Retain();
        var exclusive = touch.RetainExclusive();

        Assert.True(exclusive.IsExclusive);
        Assert.Equal(PPTouchState.Began, exclusive.State);
        Assert.Equal(PPTouchState.Canceled, touch.State);
        Assert.Equal(PPTouchState.Canceled, held.State);
        Assert.Null(touch.Retain());
        Assert.Null(held.RetainExclusive());

        Host.SetTouches(new Touch(1, new Vector2(100, 100), TouchPhase.Ended));
        // The touch takes one frame to end and another to leave the layer.
        Host.Frames(2);
        Assert.Empty(near.Touches);
        Assert.Equal(PPTouchState.Ended, exclusive.State);
        // Releasing the exclusive handle lets the other handles see the real state again and
        // clears IsRetainedExclusive.
        exclusive.Release();
        Assert.Equal(PPTouchState.Ended, held.State);
        Assert.False(held.IsRetainedExclusive);
        held.Release();
    }
}
