using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that suppose to help with debugging.
/// </summary>
/// <remarks>Remove it in release</remarks>
public class PPDebug : AutoSingletonBehaviour<PPDebug>
{
    /// <summary>
    /// Cached measured size; null until the first OnGUI measures the text.
    /// </summary>
    private struct Content
    {
        public GUIContent content;
        public Color color;
        public Vector2? size;
    }

    private struct Label
    {
        public Vector3 position;
        public Transform transform;
        public List<Content> content;
    }

    private List<Label> _labels;
    private Camera _guiCamera;
    private Texture2D _bg;
    private GUIStyle _style;

    /// <summary>
    /// Draws the box.
    /// </summary>
    /// <param name="center">Center of the box.</param>
    /// <param name="width">Width of the box.</param>
    /// <param name="height">Height of the box.</param>
    /// <param name="color">Color of the box.</param>
    public static void DrawBox(Vector3 center, float width, float height, Color color)
    {
        var p0 = new Vector3(center.x - width * 0.5f, center.y - height * 0.5f, center.z);
        var p1 = new Vector3(center.x + width * 0.5f, center.y - height * 0.5f, center.z);
        var p2 = new Vector3(center.x + width * 0.5f, center.y + height * 0.5f, center.z);
        var p3 = new Vector3(center.x - width * 0.5f, center.y + height * 0.5f, center.z);
        
        Debug.DrawLine(p0, p1, color);
        Debug.DrawLine(p1, p2, color);
        Debug.DrawLine(p2, p3, color);
        Debug.DrawLine(p3, p0, color);
    }

    /// <summary>
    /// Removes all labels.
    /// </summary>
    public static void ClearLabels()
    {
        // Labels persist across frames until cleared, so callers that draw every frame have to
        // clear them each frame.
        if (current._labels == null)
        {
            return;
        }

        current._labels.Clear();
    }

    /// <summary>
    /// Draws the label.
    /// </summary>
    /// <param name="text">The test to display on label.</param>
    /// <param name="position">The position in a world space of the label. You may use it to track object position.</param>
    /// <param name="color">The color of the text.</param>
    public static void DrawLabel(string text, Vector3 position, Color color = default(Color))
    {
        // default(Color) equals Color.clear, so omitting the color gives white text rather than
        // invisible text.
        if (color == Color.clear)
        {
            color = Color.white;
        }

        PPDebug instance = current;
        if (instance._labels == null)
        {
            instance._labels = new List<Label>();
        }

        instance._labels.Add(new Label()
        {
            position = position,
            content = new List<Content> { new Content() { content = new GUIContent(text), color = color } }
        });
    }

    /// <summary>
    /// Appends the label.
    /// Allows you to specify one label which won't require to project world position to the GUI every Update.
    /// Each label may have multiple lines of text. When the text(line) exceeds GUI space it will be truncated.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="transform">Transform of the object to track world position.
    /// If specified world pos is ignored and label track transform position</param>
    /// <param name="color">Color of the text.</param>
    public static void AppendLabel(string text, Transform transform, Color color = default(Color))
    {
        if (transform == null)
        {
            return;
        }

        if (color == Color.clear)
        {
            color = Color.white;
        }

        PPDebug instance = current;
        if (instance._labels == null)
        {
            instance._labels = new List<Label>();
        }

        // Labels are matched by transform so that repeated calls stack lines under one label
        // instead of adding new ones.
        int index = instance._labels.FindIndex(x => x.transform == transform);
        if (index >= 0)
        {
            Label l = instance._labels[index];
            // Label is a struct, but content is a reference to a list, so adding to the copy's
            // list updates the stored label.
            l.content.Add(new Content() { content = new GUIContent(text), color = color });
            return;
        }

        instance._labels.Add(new Label()
        {
            transform = transform,
            content = new List<Content> { new Content() { content = new GUIContent(text), color = color } }
        });
    }

    public override void DoAwake()
    {
        // A 1x1 black texture used as the background so each line of text is drawn on a solid box.
        _bg = new Texture2D(1, 1);
        _bg.SetPixel(0, 0, Color.black);
        _bg.wrapMode = TextureWrapMode.Repeat;
        _bg.Apply();

        _style = new GUIStyle();
        _style.normal.background = _bg;
    }

    private void OnGUI()
    {
        // This changes the shared skin's label style, which affects every GUI.Label drawn
        // afterwards in the project.
        GUIStyle style = GUI.skin.label;
        style.alignment = TextAnchor.MiddleCenter;
        style.fontSize = 10;

        if (_guiCamera == null)
        {
            foreach (var camera in Camera.allCameras)
            {
                // The GUI camera is the first camera with a GUILayer, cached once found; no label
                // is drawn until one exists.
                if (camera.GetComponent<GUILayer>() != null)
                {
                    _guiCamera = camera;
                    break;
                }
            }
        }

        if (_guiCamera == null)
        {
            return;
        }

        if (_labels != null)
        {
            foreach (var l in _labels)
            {
                float height = 0;
                for (int i = 0; i < l.content.Count; i++)
                {
                    Content c = l.content[i];
                    if (c.size == null)
                    {
                        c.size = style.CalcSize(c.content);
                        // Writes the struct back so the measured size is cached and CalcSize is
                        // not repeated every frame.
                        l.content[i] = c; // IMPORTANT: Assigning c.size to structure does not affect list index
                    }

                    height += c.size.Value.y;
                }

                Vector3 position;
                if (!ReferenceEquals(l.transform, null))
                {
                    // The label of a destroyed object is dropped, not drawn at the world origin.
                    if (l.transform == null)
                    {
                        continue;
                    }

                    int layer = l.transform.gameObject.layer;
                    Camera camera = null;
                    foreach (var cam in Camera.allCameras)
                    {
                        // Uses the first camera whose culling mask renders the object's layer;
                        // labels whose objects no camera renders are skipped.
                        if ((cam.cullingMask & 1 << layer) > 0)
                        {
                            camera = cam;
                            break;
                        }
                    }

                    if (camera == null)
                    {
                        continue;
                    }

                    position = camera.WorldToScreenPoint(l.transform.position);
                }
                else
                {
                    position = _guiCamera.WorldToScreenPoint(l.position);
                }
                
                // Screen space has y going up but GUI space has y going down, so y is flipped. The
                // lines are then stacked so that the block is centred on the point, for example
                // two 14-pixel lines start 14 pixels above it.
                position.y = Screen.height - position.y;
                float y = position.y - 0.5f * height;

                foreach (var c in l.content)
                {
                    Vector2 s = c.size.Value;
                    GUI.contentColor = c.color;
                    // The first call draws the black background box and the second the text over
                    // it, so this order matters.
                    GUI.Label(new Rect(position.x - 0.5f * s.x, y, s.x, s.y), string.Empty, _style);
                    GUI.Label(new Rect(position.x - 0.5f * s.x, y, s.x, s.y), c.content);
                    y += s.y;
                }
            }
        }
    }
}
