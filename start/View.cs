// The start: what the screen would show, as the renderer would draw it. The stand-in renders
// nothing; this lists, one a line, each active object that draws something (texts with their
// text, line breaks as \n; sprites with their sprite name; backgrounds and images) at its screen
// point, and marks the buttons that would not take a tap.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class View
{
    public static List<string> Lines()
    {
        var lines = new List<string>();
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
        {
            var go = t.gameObject;
            var button = go.GetComponent<PPButtonBase>();
            var drawn = Drawn(go);
            if (drawn == null && (button == null || go.GetComponent<PPSprite>() != null || go.GetComponent<Renderer>() != null))
                continue;
            var point = Host.ScreenPoint(go);
            var line = string.Format("{0}: {1} at {2:0},{3:0}", go.name, drawn ?? "button", point.x, point.y);
            if (button != null && !TakesTap(button, point))
                line += " (takes no tap)";
            lines.Add(line);
        }
        return lines;
    }

    /// <summary>
    /// What the object draws, or null: a text whose renderer is on, a sprite that shows, or another
    /// renderer that is on and has its mesh.
    /// </summary>
    static string Drawn(GameObject go)
    {
        var sprite = go.GetComponent<PPSprite>();
        if (sprite != null && sprite.enabled && sprite.effectiveOpacity > 0 && sprite.sprite != null)
            return "sprite " + sprite.sprite;
        var renderer = go.GetComponent<Renderer>();
        if (renderer == null || !renderer.enabled)
            return null;
        var text = go.GetComponent<TextMesh>();
        if (text != null)
            return "\"" + text.text.Replace("\r", string.Empty).Replace("\n", "\\n") + "\"";
        var filter = go.GetComponent<MeshFilter>();
        if (filter != null && filter.sharedMesh == null)
            return null;
        return go.GetComponent<PPBackgroundArea>() != null ? "background" : "image";
    }

    /// <summary>
    /// Whether a tap at the point would reach the button: it is enabled with a handler, and the
    /// first layer that takes a touch there, as the touch manager picks it, is the button's own.
    /// </summary>
    static bool TakesTap(PPButtonBase button, Vector2 point)
    {
        if (!button.enabled || !button.IsEnabled || button.Tap == null)
            return false;
        const BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
        var layers = (List<PPTouchLayer>)typeof(PPTouchManager).GetField("layers", hidden).GetValue(PPTouchManager.current);
        var own = typeof(PPButtonBase).GetProperty("layer", hidden).GetValue(button, null);
        for (int i = layers.Count - 1; i >= 0; i--)
        {
            var l = layers[i];
            if (l.IsEnabled && (l.AreaCheckDelegate == null || l.AreaCheckDelegate(l.camera.ScreenToWorldPoint(point))))
                return l == own;
        }
        return false;
    }
}
