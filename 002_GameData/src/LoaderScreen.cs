using GameData;
using System.Collections;
using UnityEngine;

public class LoaderScreen : MonoBehaviour
{
    public const string sceneName = "loader";

    LoaderMain _loader;

    void Awake()
    {
        // Applied only in the first scene, so fullscreen resolution matches the display.
        if (Application.loadedLevel == 0 && Screen.fullScreen)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen);
        }
    }

    void Start()
    {
        // Shows an opaque main loader right away with no level to load, then initializes managers
        // before opening the main menu.
        _loader = Loader.LoadMain(null, true);
        StartCoroutine(Initialize());
    }

    IEnumerator Initialize()
    {
        StatisticsManager.Initialize();
        AchievementManager.Initialize();
        yield return null;
        Application.LoadLevel("mainmenu");
    }
}
