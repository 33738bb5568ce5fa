/*
 * At start, logs the application's data, streaming assets and persistent data paths, then loads
 * the loader scene.
 */
using UnityEngine;

public class LoaderScreenAndroid : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
        Debug.Log ("started!");
        Debug.Log (Application.dataPath);
        Debug.Log (Application.streamingAssetsPath);
        Debug.Log (Application.persistentDataPath);
        Application.LoadLevel ("loader");
    }

}
