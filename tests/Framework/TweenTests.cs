/*
 * Tests for tweens run frames on the host and read the values a ValueAnimation reports through its
 * callbacks. AnimateTime follows the owner's time controller or a clock passed to it, Animate
 * follows engine time, and the animation component is removed once it finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Tweens: Animate and AnimateTime run a ValueAnimation by a time controller's clock, and
/// PPAnimationUtilities does what an animation event asks of it.
/// </summary>
public class TweenTests : EngineTest
{
    [Fact]
    public void AnimateTimeRunsFromStartToStopByTheBehavioursClockThenGoes()
    {
        var owner = new GameObject("Owner").AddComponent<TimeControlledBehaviour>();
        owner.timeIndex = 2;
        owner.time.timeScale = 3;
        var values = new List<float>();
        var finals = 0;
        // At timeScale 3, a one-second run from 10 to 20 reaches 15 after five frames, half of the
        // owner's clock time; the final callback fires once, at 20.
        owner.AnimateTime(10, 20, 1, a => values.Add(a.CurrentValue), a => finals++);

        Host.Frames(5);
        Assert.Equal(5, values.Count);
        Assert.Equal(15, values[4], 3);
        Assert.Equal(0, finals);
        Host.Frames(10);
        Assert.Equal(20, values[values.Count - 1]);
        Assert.Equal(1, finals);
        Assert.Null(owner.GetComponent<ValueAnimation>());
        var count = values.Count;
        // After the run finishes, further frames add no values.
        Host.Frame();
        Assert.Equal(count, values.Count);
    }

    [Fact]
    public void AGivenClockWinsAndEngineTimeRunsWithoutOne()
    {
        var owner = new GameObject("Owner").AddComponent<TimeControlledBehaviour>();
        // A clock passed in overrides the owner's: at timeScale 0 it holds the value at 0, while
        // engine time moves plain to 0.5 in 15 frames.
        var clock = new TimeController { timeScale = 0 };
        var held = -1f;
        var plain = -1f;
        owner.AnimateTime(0, 1, 1, a => held = a.CurrentValue, null, clock);
        owner.Animate(0, 1, 1, a => plain = a.CurrentValue);

        Host.Frames(15);
        Assert.Equal(0, held);
        Assert.Equal(0.5f, plain, 3);
        clock.timeScale = 1;
        Host.Frames(15);
        Assert.Equal(0.5f, held, 3);
    }

    [Fact]
    public void AnimationEventsDestroyTheTargetOrSendItAMessage()
    {
        var doomed = new GameObject("Doomed");
        var relay = new GameObject("Relay").AddComponent<PPAnimationUtilities>();
        relay.target = doomed;
        var caller = new GameObject("Caller").AddComponent<PPAnimationUtilities>();
        caller.target = relay.gameObject;

        // The caller sends DestroyTarget to relay, which destroys doomed but not itself; calling
        // it again once the target is gone logs nothing.
        caller.SendMessageToTarget("DestroyTarget");
        Host.Frame();
        Assert.True(doomed == null);
        Assert.True(relay.gameObject != null);
        relay.DestroyTarget();
        Host.Frame();
        Assert.Empty(Host.log);
    }
}
