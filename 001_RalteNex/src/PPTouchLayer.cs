/*
 * A touch layer is one input target in the manager's ZIndex-ordered list. The manager places each
 * new touch, and the mouse hover, in the first enabled layer whose area check accepts its world
 * position, using the layer's camera to convert screen points. Readers see a layer's touches
 * through a read-only view that first makes the manager sync input for the current frame. Clear
 * resets a layer so the manager can pool and reuse it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class PPTouchLayer
{
    public PPTouchLayer()
    {
        readOnlyTouches = new TouchesCollection(touches);
    }

    public float ZIndex { get; private set; }

    /// <summary>
    /// Falls back to Camera.main whenever no camera is set, including after Clear has set it to
    /// null.
    /// </summary>
    public Camera camera
    {
        get
        {
            if (_camera == null) _camera = Camera.main;
            return _camera;
        }

        private set
        {
            _camera = value;
        }
    }

    /// <summary>
    /// Receives the world position of a new touch or hover. Returning false passes the input on to
    /// the next layer, and a null delegate accepts everything.
    /// </summary>
    public Func<Vector3, bool> AreaCheckDelegate;

    public bool Canceled { get; internal set; }

    public bool IsEnabled = true;

    public PPTouchInfo Hover { get; internal set; }

    private readonly TouchesCollection readOnlyTouches;
    internal List<PPTouchInfo> touches = new List<PPTouchInfo>();

    /// <summary>
    /// Syncing here lets code that runs before the manager's Update in a frame still see this
    /// frame's touches. The returned view wraps the live list, so it reflects later additions and
    /// removals.
    /// </summary>
    public TouchesCollection Touches
    {
        get
        {
            if (this.Manager.SyncFrame != Time.frameCount) this.Manager.SyncTouches();

            return readOnlyTouches;
        }
    }

    public PPTouchManager Manager { get; private set; }

    private Camera _camera;

    public void Init(PPTouchManager manager, float zIndex, Camera camera)
    {
        this.Manager = manager;
        this.ZIndex = zIndex;
        this.camera = camera;
    }

    internal void AddTouch(PPTouchInfo t)
    {
        this.touches.Add(t);
        t.Data.Layer = this;
    }

    internal void SetHover(PPTouchInfo t)
    {
        this.Hover = t;
        t.Data.Layer = this;
    }

    internal void Clear()
    {
        this.AreaCheckDelegate = null;
        this.touches.Clear();
        this.Manager = null;
        this.Canceled = false;
        this.IsEnabled = true;
        this.Hover = null;
        this.camera = null;
    }

    public class TouchesCollection : ReadOnlyCollection<PPTouchInfo>
    {
        private System.Collections.Generic.List<PPTouchInfo> _list;

        public TouchesCollection(System.Collections.Generic.List<PPTouchInfo> list)
            : base(list)
        {
            this._list = list;
        }

        /// <summary>
        /// Returns List's struct enumerator so that foreach over Touches does not box an
        /// enumerator.
        /// </summary>
        public System.Collections.Generic.List<PPTouchInfo>.Enumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
