// The start: the prefabs the game loads from Resources by name, built as the engine's prefabs hold
// them: the loaders and the popups.
using UnityEngine;

public static class Prefabs
{
    /// <summary>
    /// Each builder returns the root GameObject of a fresh copy.
    /// </summary>
    public static void Register()
    {
        Host.RegisterPrefab("Loader", () => Loader<Loader>("Loader").gameObject);
        Host.RegisterPrefab("LoaderMain", () => {
            var loader = Loader<LoaderMain>("LoaderMain");
            // Only LoaderMain gets a loading label, at y -300.
            loader.loadingLabel = Scene.Text("Loading", loader.transform, 0, -300, "…");
            return loader.gameObject;
        });
        Host.RegisterPrefab("AlertPopup", () => {
            var popup = Popup<AlertPopup>("AlertPopup");
            // Alert and prompt messages sit at y 40 with their buttons at -80; the prompt's yes
            // and no buttons stand at x -100 and 100.
            Scene.Set(popup, "_okButton", Scene.Button<PPSpriteButton>("AlertOk", popup.transform, 0, -80, "Common.Ok"));
            Scene.Set(popup, "_messageLabel", Scene.Text("AlertMessage", popup.transform, 0, 40, string.Empty).textMesh);
            return popup.gameObject;
        });
        Host.RegisterPrefab("PromptPopup", () => {
            var popup = Popup<PromptPopup>("PromptPopup");
            Scene.Set(popup, "_yesButton", Scene.Button<PPSpriteButton>("PromptYes", popup.transform, -100, -80, "Common.Yes"));
            Scene.Set(popup, "_noButton", Scene.Button<PPSpriteButton>("PromptNo", popup.transform, 100, -80, "Common.No"));
            Scene.Set(popup, "_messageLabel", Scene.Text("PromptMessage", popup.transform, 0, 40, string.Empty).textMesh);
            return popup.gameObject;
        });
        Host.RegisterPrefab("CreditsPopup", () => {
            var popup = Popup<CreditsPopup>("CreditsPopup");
            // The credits text is a plain child; only the close button is set as a field.
            Scene.Text("CreditsText", popup.transform, 0, 60, "Credits");
            Scene.Set(popup, "_closeButton", Scene.Button<PPSpriteButton>("CreditsClose", popup.transform, 0, -200, "Common.Ok"));
            return popup.gameObject;
        });
    }

    /// <summary>
    /// A full-screen overlay with its own camera, drawn over everything on the loader's layer.
    /// </summary>
    static T Loader<T>(string name) where T : Loader
    {
        var go = new GameObject(name);
        // The root takes the loader layer, and the loader's camera is built with false where level
        // cameras pass true.
        go.layer = Scene.LoaderLayer;
        var loader = go.AddComponent<T>();
        // Unlike Popup, the opacity controller is looked up rather than added, so it is whichever
        // controller the object holds once T is added.
        loader.opacityController = go.GetComponent<PPOpacityController>();
        loader.background = Scene.Object("LoaderBackground", go.transform, 0, 0, 2).AddComponent<PPBackgroundArea>();
        loader.image = Scene.Sprite("LoaderImage", go.transform, 0, 0, null);
        loader.spriteBundle = go.AddComponent<PPSpriteBundle>();
        loader.camera = Scene.Camera(Scene.Object("LoaderCamera", go.transform), false);
        return loader;
    }

    /// <summary>
    /// A modal popup: its touch layer takes every touch while it shows.
    /// </summary>
    public static T Popup<T>(string name) where T : Popup
    {
        var go = new GameObject(name);
        var popup = go.AddComponent<T>();
        popup.opacityController = go.AddComponent<PPOpacityController>();
        // Popups start at opacity 0, fully transparent.
        popup.opacityController.opacity = 0;
        go.AddComponent<TouchLayerArea>();
        // Each popup gets a backing sprite named after it, as AlertPopupBack, playing the popup
        // sprite.
        Scene.Sprite(name + "Back", go.transform, 0, 0, "popup");
        return popup;
    }
}
