/*
 * Shows a full-screen loading overlay that fades in, loads a scene and fades out on request.
 * LoadLevel and LoadMain spawn it from a Resources prefab and give it the scene name. Start waits
 * on Utilities.WaitFps, fades the background and content in, then loads the scene; when
 * finishLoading is set, it skips the fade. The overlay survives scene loads. FinishLoading returns
 * the live overlay or spawns an already opaque one, and Hide unloads assets, fades the overlay out
 * and destroys it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PPOpacityController))]
public class Loader : MonoBehaviour
{
    public PPOpacityController opacityController;
    public PPBackgroundArea background;
    public PPSprite image;
    public PPSpriteBundle spriteBundle;
    public new Camera camera;

    /// <summary>
    /// Set after Instantiate returns, so Awake cannot see these values but Start can.
    /// </summary>
    string levelToLoad;
    bool finishLoading;

    /// <summary>
    /// One of these sprite names is picked at random for the image in Awake.
    /// </summary>
    static readonly string[] images = { "farmer", "magician", "robber", "ogrr", "swordman" };

    public static void LoadLevel(string levelName)
    {
        var o = Resources.Load("Loader");
        var loaderGo = (GameObject)Instantiate(o, Vector3.zero, Quaternion.identity);
        var loader = loaderGo.GetComponent<Loader>();
        loader.levelToLoad = levelName;
    }

    /// <summary>
    /// GetComponent&lt;Loader&gt; finds the LoaderMain component because LoaderMain derives from
    /// Loader. With showImmediate true, the overlay turns opaque without fading.
    /// </summary>
    public static LoaderMain LoadMain(string levelName, bool showImmediate)
    {
        var o = Resources.Load("LoaderMain");
        var loaderGo = (GameObject)Instantiate(o, Vector3.zero, Quaternion.identity);
        var loader = loaderGo.GetComponent<Loader>();
        loader.finishLoading = showImmediate;
        loader.levelToLoad = levelName;
        return loader.GetComponent<LoaderMain>();
    }

    /// <summary>
    /// Returns any existing overlay; otherwise it spawns one marked finishLoading with no level, so
    /// its Start only turns it opaque and stops.
    /// </summary>
    public static Loader FinishLoading()
    {
        var loader = (Loader)FindObjectOfType(typeof(Loader));
        if (loader == null)
        {
            var o = Resources.Load("Loader");
            var loaderGo = (GameObject)Instantiate(o, Vector3.zero, Quaternion.identity);
            loader = loaderGo.GetComponent<Loader>();
            loader.finishLoading = true;
        }
        return loader;
    }

    /// <summary>
    /// The coroutine is started by name, so DoHide must keep this exact name.
    /// </summary>
    public YieldInstruction Hide()
    {
        return StartCoroutine("DoHide");
    }

    void Awake()
    {
        // Screen height becomes the orthographic half-height in world units, halved on retina.
        // Example: a 1536-pixel retina screen gives 384, with one unit spanning two pixels.
        float halfHeight = 0.5f * Screen.height;
        if (PPGraphicsCore.current.isRetina)
        {
            halfHeight *= 0.5f;
        }
        const float uvHeight = 1.0f;
        // uvWidth is 1 when the camera aspect equals the constant; a narrower aspect gives a
        // smaller width, which the Rect below centers. Example: aspect 1.3 gives about 0.73,
        // starting near 0.13.
        float uvWidth = camera.aspect / 1.7760416f;
        // Scales the image and its position by the ratio of the new half-height to the prefab's
        // camera size, so the image keeps its on-screen size and place once orthographicSize
        // changes below.
        if (image != null && !Mathf.Approximately(camera.orthographicSize, halfHeight))
        {
            var imageScale = halfHeight / camera.orthographicSize;
            var imageTransform = image.transform;
            imageTransform.localScale = new Vector3(imageScale, imageScale, 1.0f);
            var p = imageTransform.position;
            p.x *= imageScale;
            p.y *= imageScale;
            imageTransform.position = p;
        }
        background.uvArea = new Rect(0.5f * (1.0f - uvWidth), 0.5f * (1.0f - uvHeight), uvWidth, uvHeight);
        background.size = new Vector2(2.0f * halfHeight * camera.aspect, 2.0f * halfHeight);
        // Widens the UV rect by one world unit's worth of texture on each side and grows the size
        // by 2 units to match, so the quad extends one unit past each screen edge.
        float pixel = background.uvArea.width / background.size.x;
        background.uvArea.x -= pixel;
        background.uvArea.width += 2.0f * pixel;
        pixel = background.uvArea.height / background.size.y;
        background.uvArea.y -= pixel;
        background.uvArea.height += 2.0f * pixel;
        background.size.x += 2.0f;
        background.size.y += 2.0f;
        // Set last, because the image scaling above reads the camera's original orthographicSize.
        camera.orthographicSize = halfHeight;
        if (image != null)
        {
            image.startSprite = images[Random.Range(0, images.Length)];
        }
    }

    IEnumerator Start()
    {
        // Kept across the level load, so the overlay still covers the screen in the new scene
        // until Hide removes it.
        DontDestroyOnLoad(gameObject);
        if (finishLoading)
        {
            background.opacity = 1.0f;
            opacityController.opacity = 1.0f;
            if (!string.IsNullOrEmpty(levelToLoad))
            {
                yield return null;
                Application.LoadLevel(levelToLoad);
            }
            yield break;
        }
        // Loops while Utilities.WaitFps returns true, passing a frame counter that the method
        // updates.
        for (int counter = 0; Utilities.WaitFps(ref counter);)
        {
            yield return null;
        }
        // The background fades from 0 to 1 over 0.3 s, and the content starts 0.05 s later and
        // ends at the same time. Example: at 0.15 s the background is 0.5 and the content is
        // (0.15-0.05)/0.25 = 0.4.
        float time = 0.0f;
        const float duration = 0.3f;
        const float delay = 0.05f;
        const float opacityDelay = duration - delay;
        opacityController.opacity = 0.0f;
        while (time < duration)
        {
            background.opacity = time / duration;
            if (time > delay)
            {
                opacityController.opacity = (time - delay) / opacityDelay;
                if (time >= duration)
                {
                    opacityController.opacity = 1.0f;
                }
            }
            yield return null;
            time += Time.deltaTime;
        }
        // Forced to full because the loop exits on the first frame past duration without setting
        // the final values.
        background.opacity = 1.0f;
        opacityController.opacity = 1.0f;
        if (!string.IsNullOrEmpty(levelToLoad))
        {
            Application.LoadLevel(levelToLoad);
        }
        else
        {
            Debug.LogWarning("No level to load");
        }
    }

    /// <summary>
    /// Requests unloading for the sprite bundle and background, waits for UnloadUnusedAssets and a
    /// garbage collection, then fades out and destroys the overlay.
    /// </summary>
    IEnumerator DoHide()
    {
        const float duration = 0.4f;
        const float delay = 0.1f;
        if (spriteBundle != null)
        {
            spriteBundle.RequireUnload();
        }
        background.RequireUnload();
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield return null;
        for (int counter = 0; Utilities.WaitFps(ref counter);)
        {
            yield return null;
        }
        // Runs backward from 0.4 s. Example: at 0.25 s the background is 0.625 and the content is
        // (0.25-0.1)/0.3 = 0.5.
        float time = duration;
        while (time > 0.0f)
        {
            background.opacity = time / duration;
            if (time > delay)
            {
                // The content fades over 0.3s with the background and is gone 0.1s before it.
                opacityController.opacity = (time - delay) / (duration - delay);
            }
            yield return null;
            time -= Time.deltaTime;
        }
        // Content stops updating once time drops to 0.1 s, so both opacities are set to zero
        // before the object is destroyed.
        opacityController.opacity = 0.0f;
        background.opacity = 0.0f;
        Destroy(gameObject);
    }
}
