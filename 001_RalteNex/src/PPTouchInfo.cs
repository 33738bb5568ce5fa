/*
 * Touch handles share one pooled PPTouchData per touch. The manager creates the first handle with
 * Init or InitMouse, and each Retain or RetainExclusive adds another handle to the same data and
 * raises its retain count. While any handle holds exclusivity, every other handle reports Canceled
 * and no new handle can be retained. Release returns the handle to a pool, and when the last
 * handle goes it returns the data to its own pool as well, so a released handle must not be used
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class PPTouchInfo
{
    public Vector2 ScreenPosition { get { return this.Data.ScreenPosition; } }

    public Vector2 ScreenOrigin { get { return this.Data.ScreenOrigin; } }

    public Vector2 Position { get { return this.Data.Position; } }

    public Vector2 Origin { get { return this.Data.Origin; } }

    /// <summary>
    /// While an exclusive handle exists, every handle except that one reads Canceled, even if the
    /// shared state is Began or Moved.
    /// </summary>
    public PPTouchState State
    {
        get
        {
            if (this.Data.Exclusive != null && this.Data.Exclusive != this)
            {
                return PPTouchState.Canceled;
            }
            else
            {
                return this.Data.State;
            }
        }
    }

    public bool IsRetainedExclusive { get { return this.Data.Exclusive != null; } }

    public bool IsExclusive { get { return this.Data.Exclusive == this; } }

    /// <summary>
    /// Returns null instead of a new handle once any handle, including this one, is exclusive.
    /// </summary>
    public PPTouchInfo Retain()
    {
        return this.IsRetainedExclusive ? null : Init(this);
    }

    public PPTouchInfo RetainExclusive()
    {
        if (IsRetainedExclusive)
        {
            return null;
        }

        var r = Init(this);

        r.Data.Exclusive = r;
        return r;
    }

    /// <summary>
    /// Makes this existing handle the exclusive one without adding a retain. Returns false if any
    /// handle already holds exclusivity.
    /// </summary>
    public bool UpgradeToExclusive()
    {
        if (IsRetainedExclusive)
        {
            return false;
        }

        this.Data.Exclusive = this;
        return true;
    }

    /// <summary>
    /// The exclusive mark is cleared before the data can be pooled. Data is nulled last, after
    /// which property reads on this handle throw NullReferenceException.
    /// </summary>
    public void Release()
    {
        this.Data.RetainCount--;
        this.Data.Infos.Remove(this);

        touchInfoPool.Push(this);

        if (this.Data.Exclusive == this)
        {
            this.Data.Exclusive = null;
        }

        if (this.Data.RetainCount == 0)
        {
            this.Data.Release();
        }

        this.Data = null;
    }

    internal PPTouchData Data;

    private PPTouchState? overridenPhase;

    private static readonly Stack<PPTouchInfo> touchInfoPool = new Stack<PPTouchInfo>();

    /// <summary>
    /// Starts a new touch with one retain and state Began. The manager fills in the positions
    /// later, when a layer accepts the touch.
    /// </summary>
    internal static PPTouchInfo Init(Touch t)
    {
        var r = touchInfoPool.Count > 0 ? touchInfoPool.Pop() : new PPTouchInfo();

        r.Data = PPTouchData.New();
        r.Data.FingerId = t.fingerId;
        r.Data.RetainCount = 1;
        r.Data.State = PPTouchState.Began;
        r.Data.Infos.Add(r);

        return r;
    }

    internal static PPTouchInfo InitMouse(int fingerId)
    {
        var r = touchInfoPool.Count > 0 ? touchInfoPool.Pop() : new PPTouchInfo();

        r.Data = PPTouchData.New();
        r.Data.FingerId = fingerId;
        r.Data.RetainCount = 1;
        r.Data.State = PPTouchState.Began;
        r.Data.Infos.Add(r);

        return r;
    }

    /// <summary>
    /// Adds another handle to t's data, and whoever receives it owes one extra Release.
    /// </summary>
    internal static PPTouchInfo Init(PPTouchInfo t)
    {
        var r = touchInfoPool.Count > 0 ? touchInfoPool.Pop() : new PPTouchInfo();

        r.Data = t.Data;
        r.Data.RetainCount++;
        r.Data.Infos.Add(r);
        return r;
    }

    public PPTouchInfo() { }
}

/// <summary>
/// Shared state of one touch. RetainCount rises and falls together with Infos as handles are
/// created and released.
/// </summary>
internal class PPTouchData
{
    public Vector2 ScreenPosition;
    public Vector2 ScreenOrigin;
    public Vector2 Position;
    public Vector2 Origin;
    public PPTouchState State;
    public int FingerId;

    public PPTouchLayer Layer;

    public bool Detached;

    public int RetainCount;

    public PPTouchInfo Exclusive;
    public List<PPTouchInfo> Infos = new List<PPTouchInfo>();

    private static readonly Stack<PPTouchData> touchDataPool = new Stack<PPTouchData>();

    public static PPTouchData New()
    {
        return touchDataPool.Count > 0 ? touchDataPool.Pop() : new PPTouchData();
    }

    /// <summary>
    /// Positions, State and FingerId are not reset here. Init and InitMouse set state and finger id
    /// again, and the manager sets positions when it assigns a layer.
    /// </summary>
    public void Release()
    {
        this.Infos.Clear();
        this.RetainCount = 0;
        this.Detached = false;
        this.Exclusive = null;
        this.Layer = null;
        PPTouchData.touchDataPool.Push(this);
    }
}
