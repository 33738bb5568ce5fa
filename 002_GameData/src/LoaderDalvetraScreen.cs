/*
 * A splash screen that trims the language list to locales that have a Common.json resource, then
 * sizes its background to the screen in the same way as Loader but against a 4:3 reference aspect.
 * After three seconds it loads the loader scene.
 */
using RalteNex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoaderDalvetraScreen : MonoBehaviour
{
    public PPBackgroundArea background;

    void Awake()
    {
        Localization.LoadLanguages += (sender, e) => {
            // Keys are copied into a list first because entries are removed from e.locales inside
            // the loop.
            var keys = new List<SystemLanguage>(e.locales.Keys);
            for (int i = 0; i < keys.Count; ++i)
            {
                var l = e.locales[keys[i]];
                var commonAsset = Resources.Load("Localization/" + l.code + "/Common.json");
                if (commonAsset == null)
                {
                    e.locales.Remove(keys[i]);
                }
            }
        };
        if (Screen.fullScreen)
        {
            // In fullscreen only, re-applies the current display resolution.
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen);
        }
        float halfHeight = 0.5f * Screen.height;
        if (PPGraphicsCore.current.isRetina)
        {
            halfHeight *= 0.5f;
        }
        const float uvHeight = 1.0f;
        float uvWidth = camera.aspect / (4f / 3f);
        background.uvArea = new Rect(0.5f * (1.0f - uvWidth), 0.5f * (1.0f - uvHeight), uvWidth, uvHeight);
        background.size = new Vector2(2.0f * halfHeight * camera.aspect, 2.0f * halfHeight);
        float pixel = background.uvArea.width / background.size.x;
        background.uvArea.x -= pixel;
        background.uvArea.width += 2.0f * pixel;
        pixel = background.uvArea.height / background.size.y;
        background.uvArea.y -= pixel;
        background.uvArea.height += 2.0f * pixel;
        background.size.x += 2.0f;
        background.size.y += 2.0f;
        camera.orthographicSize = halfHeight;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(3.0f);
        Application.LoadLevel("loader");
    }
}
