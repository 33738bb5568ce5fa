/*
 * Turns Unity touch and mouse input into PPTouchInfo handles once per frame and routes each one to
 * a layer. Layers are kept sorted by descending ZIndex and scanned from the end, so lower ZIndex
 * layers are asked first and the ground layer at 1000 after them. Handles are stored by finger id,
 * with -1 for the mouse button and -2 for the hover. A touch that ends or is canceled keeps its
 * final state for the rest of that frame and is released at the start of the next sync, which runs
 * from Update or from a layer's Touches getter, whichever comes first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PPTouchManager : AutoSingletonBehaviour<PPTouchManager>, IComparer<PPTouchLayer>
{
    internal static readonly Stack<PPTouchLayer> TouchLayerPool = new Stack<PPTouchLayer>();

    private readonly Queue<PPTouchInfo> removeTouchQueue = new Queue<PPTouchInfo>();
    private readonly Dictionary<int, PPTouchInfo> touches = new Dictionary<int, PPTouchInfo>();
    private readonly List<PPTouchLayer> layers = new List<PPTouchLayer>();

    private const int MOUSE_CLICK = -1;
    private const int MOUSE_HOVER = -2;

    private bool prevMouseDown;
    private Vector2 mousePos;

    internal int SyncFrame = -1;
    
    public PPTouchManager()
    {
        groundLayer = TouchLayerPool.Count > 0 ? TouchLayerPool.Pop() : new PPTouchLayer();
        groundLayer.Init(this, 1000, null);
        layers.Add(groundLayer);
    }

    /// <summary>
    /// Returns -1 when a has the larger ZIndex, so the sorted list runs from highest to lowest, and
    /// values within float.Epsilon compare equal. Example: layers with ZIndex 1000, 50 and 10 sit
    /// at indices 0, 1 and 2, and the scan asks 10 first.
    /// </summary>
    int IComparer<PPTouchLayer>.Compare(PPTouchLayer a, PPTouchLayer b)
    {
        float distance = b.ZIndex - a.ZIndex;

        if (distance < -float.Epsilon)
        {
            return -1;
        }

        if (distance > float.Epsilon)
        {
            return 1;
        }

        return 0;
    }

    public PPTouchLayer groundLayer { get; private set; }

    public override void DoAwake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Index 0 is never removed, which keeps the ground layer as long as no layer has a ZIndex
    /// above 1000. Layers not in the list, or already cleared so that Manager is null, are ignored.
    /// </summary>
    public static void ReleaseLayer(PPTouchLayer layer)
    {
        var m = layer.Manager;

        if (m == null) return;

        var i = m.layers.IndexOf(layer);

        if (i > 0)
        {
            m.layers.RemoveAt(i);
            layer.Clear();
            TouchLayerPool.Push(layer);
        }
    }

    /// <summary>
    /// Whether BinarySearch finds an equal ZIndex or returns the complement of the insertion point,
    /// the resulting index keeps the list sorted.
    /// </summary>
    public PPTouchLayer CreateLayer(float z = 50f, Camera camera = null
                                    , PPTouchLayerMode mode = PPTouchLayerMode.CancelAll)
    {
        if (camera == null) camera = Camera.main;

        var layer = TouchLayerPool.Count > 0 ? TouchLayerPool.Pop() : new PPTouchLayer();
        layer.Init(this, z, camera);

        int insertPos = layers.BinarySearch(layer, this);

        if (insertPos < 0) insertPos = ~insertPos;

        layers.Insert(insertPos, layer);

        return layer;
    }

    public void Update()
    {
        if (Time.frameCount != SyncFrame)
        {
            SyncTouches();
        }
    }

    /// <summary>
    /// Unlike ReleaseLayer, this also pools the ground layer.
    /// </summary>
    public override void DoDestroy()
    {
        for (int i = layers.Count - 1; i >= 0; i--)
        {
            var l = layers[i];
            l.Clear();
            TouchLayerPool.Push(l);
        }

        layers.Clear();
    }

    internal void SyncTouches()
    {
        // SyncFrame is set first so that a Touches read during this sync, for example from an area
        // check, does not start another sync.
        SyncFrame = Time.frameCount;

        // Touches queued as Ended or Canceled in the previous sync are released before new input
        // is read, so their final state stayed visible for one whole frame.
        while (removeTouchQueue.Count > 0)
        {
            RemoveTouch(removeTouchQueue.Dequeue());
        }

        for (int i = Input.touchCount - 1; i >= 0; i--)
        {
            SyncTouch(i);
        }

        Vector2 pos;
        var allowHover = SyncMouse(out pos);

        ScanHoverLayer(allowHover, pos);

        // Escape cancels only the first enabled layer in scan order, the one with the lowest
        // ZIndex. Disabled layers and all other layers get Canceled set to false.
        var isCancelAll = Input.GetKeyUp(KeyCode.Escape);

        for (int i = layers.Count - 1; i >= 0; i--)
        {
            if (!layers[i].IsEnabled)
            {
                layers[i].Canceled = false;
                continue;
            }

            layers[i].Canceled = isCancelAll;

            if (isCancelAll) isCancelAll = false;
        }
    }

    /// <summary>
    /// Tracks the left button as finger -1. A press edge starts a new touch and cancels any
    /// leftover one, and a release edge ends it. While the button is held, the touch reports Moved
    /// when its world position changed by more than float.Epsilon and Stationary otherwise. Returns
    /// true when the button is up, which is when hover tracking is allowed.
    /// </summary>
    private bool SyncMouse(out Vector2 pos)
    {
        bool isMouseDown = Input.GetMouseButton(0);
        pos = Input.mousePosition;

        if (isMouseDown != prevMouseDown)
        {
            if (isMouseDown)
            {
                PPTouchInfo previous;

                if (touches.TryGetValue(MOUSE_CLICK, out previous))
                {
                    previous.Data.State = PPTouchState.Canceled;
                    removeTouchQueue.Enqueue(previous);
                }

                var t = PPTouchInfo.InitMouse(MOUSE_CLICK);

                AddTouch(t, pos);
            }
            else
            {
                PPTouchInfo t;

                if (touches.TryGetValue(MOUSE_CLICK, out t))
                {
                    t.Data.State = PPTouchState.Ended;
                    t.Data.ScreenPosition = pos;
                    t.Data.Position = t.Data.Layer.camera.ScreenToWorldPoint(pos);

                    removeTouchQueue.Enqueue(t);
                }
            }
        }
        else
        {
            PPTouchInfo t;

            if (touches.TryGetValue(MOUSE_CLICK, out t))
            {
                var worldPos = t.Data.Layer.camera.ScreenToWorldPoint(pos);

                t.Data.ScreenPosition = pos;

                if (Mathf.Abs(worldPos.x - t.Position.x) > float.Epsilon ||
                    Mathf.Abs(worldPos.y - t.Position.y) > float.Epsilon)
                {
                    t.Data.State = PPTouchState.Moved;
                    t.Data.Position = worldPos;
                }
                else
                {
                    t.Data.State = PPTouchState.Stationary;
                }
            }
        }

        prevMouseDown = isMouseDown;

        return !isMouseDown;
    }

    /// <summary>
    /// Keeps at most one hover handle under key -2, and a pressed button ends it. Otherwise the
    /// first accepting layer in scan order gets the hover. A hover held by another layer is ended,
    /// along with that layer's own older hover, and a fresh one is created here, while a hover
    /// already in this layer is updated to Moved or Stationary. If no layer accepts the position,
    /// the hover is left as it is.
    /// </summary>
    private void ScanHoverLayer(bool allowHover, Vector2 pos)
    {
        PPTouchInfo hover;
        if (!touches.TryGetValue(MOUSE_HOVER, out hover))
        {
            hover = null;
        }

        if (!allowHover)
        {
            if (hover != null && hover.Data.State != PPTouchState.Ended
                && hover.Data.State != PPTouchState.Canceled)
            {
                hover.Data.State = PPTouchState.Ended;
                removeTouchQueue.Enqueue(hover);
            }

            return;
        }

        for (int i = layers.Count - 1; i >= 0; i--)
        {
            var l = layers[i];

            // camera returns null only when there is no main camera to fall back on, and such
            // layers are skipped.
            if (l.camera == null) continue;

            var worldPos = l.camera.ScreenToWorldPoint(pos);

            if (!l.IsEnabled
                || l.AreaCheckDelegate != null && !l.AreaCheckDelegate(worldPos)) continue;

            if (hover != null && hover.Data.Layer != l)
            {
                var h = hover;

                if (h.Data.State != PPTouchState.Ended && h.Data.State != PPTouchState.Canceled)
                {
                    h.Data.State = PPTouchState.Ended;
                    removeTouchQueue.Enqueue(h);
                }

                h = l.Hover;

                if (h != null && h.Data != hover.Data
                    && h.Data.State != PPTouchState.Ended
                    && h.Data.State != PPTouchState.Canceled)
                {
                    h.Data.State = PPTouchState.Ended;
                    removeTouchQueue.Enqueue(h);
                }

                hover = null;
            }

            if (hover == null)
            {
                hover = PPTouchInfo.InitMouse(MOUSE_HOVER);
                hover.Data.ScreenOrigin = pos;
                hover.Data.ScreenPosition = pos;
                hover.Data.Origin = worldPos;
                hover.Data.Position = worldPos;
                touches[MOUSE_HOVER] = hover;
                l.SetHover(hover);

                break;
            }

            if (Mathf.Abs(worldPos.x - hover.Position.x) > float.Epsilon ||
                    Mathf.Abs(worldPos.y - hover.Position.y) > float.Epsilon)
            {
                hover.Data.State = PPTouchState.Moved;
                hover.Data.Position = worldPos;
                hover.Data.ScreenPosition = pos;
            }
            else
            {
                hover.Data.State = PPTouchState.Stationary;
                hover.Data.ScreenPosition = pos;
            }

            break;
        }
    }

    /// <summary>
    /// A Began on a finger id that is still tracked cancels the old handle first. Later phases for
    /// fingers that were never placed in a layer are ignored, and Stationary keeps the last
    /// positions.
    /// </summary>
    private void SyncTouch(int i)
    {
        var t = Input.GetTouch(i);

        if (t.phase == TouchPhase.Began)
        {
            PPTouchInfo previous;

            if (touches.TryGetValue(t.fingerId, out previous))
            {
                previous.Data.State = PPTouchState.Canceled;
                removeTouchQueue.Enqueue(previous);
            }

            var touchInfo = PPTouchInfo.Init(t);

            AddTouch(touchInfo, t.position);
        }
        else
        {
            PPTouchInfo info;

            if (!touches.TryGetValue(t.fingerId, out info)) return;

            switch (t.phase)
            {
                case TouchPhase.Moved:
                    info.Data.ScreenPosition = t.position;
                    info.Data.Position = info.Data.Layer.camera.ScreenToWorldPoint(t.position);
                    info.Data.State = PPTouchState.Moved;
                    break;
                case TouchPhase.Stationary:
                    info.Data.State = PPTouchState.Stationary;
                    break;
                case TouchPhase.Ended:
                    info.Data.ScreenPosition = t.position;
                    info.Data.Position = info.Data.Layer.camera.ScreenToWorldPoint(t.position);
                    info.Data.State = PPTouchState.Ended;
                    removeTouchQueue.Enqueue(info);
                    break;
                case TouchPhase.Canceled:
                    info.Data.ScreenPosition = t.position;
                    info.Data.Position = info.Data.Layer.camera.ScreenToWorldPoint(t.position);
                    info.Data.State = PPTouchState.Canceled;
                    removeTouchQueue.Enqueue(info);
                    break;
            }
        }
    }

    /// <summary>
    /// The touch goes to the first enabled layer whose area check accepts it. If none does, the
    /// touch is never registered, so later phases for that finger are ignored.
    /// </summary>
    private void AddTouch(PPTouchInfo touchInfo, Vector3 position)
    {
        for (int i = layers.Count - 1; i >= 0; i--)
        {
            var l = layers[i];
            var worldPos = l.camera.ScreenToWorldPoint(position);

            if (!l.IsEnabled
                || l.AreaCheckDelegate != null && !l.AreaCheckDelegate(worldPos)) continue;

            if (touchInfo.Data.FingerId == PPTouchManager.MOUSE_HOVER)
            {
                l.SetHover(touchInfo);
            }
            else
            {
                l.AddTouch(touchInfo);
            }

            touchInfo.Data.ScreenOrigin = position;
            touchInfo.Data.ScreenPosition = position;
            touchInfo.Data.Origin = worldPos;
            touchInfo.Data.Position = worldPos;
            touches[touchInfo.Data.FingerId] = touchInfo;

            break;
        }
    }


    /// <summary>
    /// The dictionary entry is removed only while it still holds this touch's data, because a new
    /// touch or hover on the same key may already have replaced it. Release drops only the
    /// manager's handle, and handles retained elsewhere keep the data alive.
    /// </summary>
    private void RemoveTouch(PPTouchInfo touchInfo)
    {
        if (touchInfo.Data.FingerId == PPTouchManager.MOUSE_HOVER)
        {
            if (touchInfo.Data.Layer.Hover == touchInfo)
            {
                touchInfo.Data.Layer.Hover = null;
            }
        }
        else
        {
            touchInfo.Data.Layer.touches.Remove(touchInfo);
        }

        PPTouchInfo prev;

        if (touches.TryGetValue(touchInfo.Data.FingerId, out prev)
            && prev.Data == touchInfo.Data)
        {
            touches.Remove(touchInfo.Data.FingerId);
        }

        touchInfo.Release();
    }
}
