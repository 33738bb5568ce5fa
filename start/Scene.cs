// The start: helpers that build objects as the engine's scenes and prefabs hold them, with blank
// placeholder art (sprite names only) and the fields the scenes set, private serialized ones too.
// Each text, sprite and panel they make is faded by the nearest opacity controller above it.
using System.Reflection;
using UnityEngine;

public static class Scene
{
    public const float ButtonWidth = 160f;
    public const float ButtonHeight = 50f;

    /// <summary>
    /// The layer only the loader's camera renders.
    /// </summary>
    public const int LoaderLayer = 8;

    public static GameObject Object(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.layer = parent.gameObject.layer;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// An orthographic camera showing the 768-point height of the art, one point a world unit.
    /// </summary>
    public static Camera Camera(GameObject go, bool main)
    {
        go.transform.position = new Vector3(0, 0, -100);
        if (main)
            go.tag = "MainCamera";
        var camera = go.AddComponent<Camera>();
        camera.orthographicSize = 384;
        camera.cullingMask = main ? ~(1 << LoaderLayer) : 1 << LoaderLayer;
        return camera;
    }

    public static T Button<T>(string name, Transform parent, float x, float y, string label = null) where T : PPButtonBase
    {
        var go = Object(name, parent, x, y);
        var button = go.AddComponent<T>();
        button.size = new Vector2(ButtonWidth, ButtonHeight);
        var spriteButton = button as PPSpriteButton;
        if (spriteButton != null)
        {
            spriteButton.sprite = go.AddComponent<PPSprite>();
            spriteButton.sprite.opacityController = Controller(parent);
            spriteButton.normalSprite = "button";
            spriteButton.disabledSprite = "button_disabled";
        }
        if (label != null)
            Text(name + "Label", go.transform, 0, 0, label, true);
        return button;
    }

    public static PPTextMesh Text(string name, Transform parent, float x, float y, string text, bool localized = false)
    {
        var go = Object(name, parent, x, y, -1);
        var label = go.AddComponent<PPTextMesh>();
        go.GetComponent<TextMesh>().text = text;
        label.isLocalized = localized;
        label.opacityController = Controller(parent);
        return label;
    }

    public static PPSprite Sprite(string name, Transform parent, float x, float y, string sprite)
    {
        return Sprite<PPSprite>(name, parent, x, y, sprite);
    }

    public static T Sprite<T>(string name, Transform parent, float x, float y, string sprite) where T : PPSprite
    {
        var s = Object(name, parent, x, y, 1).AddComponent<T>();
        s.startSprite = sprite;
        s.opacityController = Controller(parent);
        return s;
    }

    /// <summary>
    /// A panel with its opacity controller; a modal one takes every touch while it shows.
    /// </summary>
    public static PPOpacityController Panel(string name, Transform parent, float z, float opacity, bool modal)
    {
        var go = Object(name, parent, 0, 0, z);
        var controller = go.AddComponent<PPOpacityController>();
        controller.opacity = opacity;
        controller.opacityController = Controller(parent);
        if (modal)
            go.AddComponent<TouchLayerArea>().opacityController = controller;
        return controller;
    }

    /// <summary>
    /// An inactive prototype the scene copies; popups stand at depth 10, in front of the field.
    /// </summary>
    public static T Prototype<T>(T component, Transform root) where T : Component
    {
        if (component is Popup)
            component.transform.position = new Vector3(0, 0, 10);
        component.transform.parent = root;
        component.gameObject.SetActive(false);
        return component;
    }

    /// <summary>
    /// The nearest opacity controller at or above the transform.
    /// </summary>
    static PPOpacityController Controller(Transform transform)
    {
        for (var t = transform; t != null; t = t.parent)
        {
            var controller = t.GetComponent<PPOpacityController>();
            if (controller != null)
                return controller;
        }
        return null;
    }

    /// <summary>
    /// Sets a field as the scene holds it, private serialized fields included.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
