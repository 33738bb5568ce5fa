/*
 * A Loader subtype that adds a text mesh field; Loader.LoadMain spawns it.
 */
using UnityEngine;

public class LoaderMain : Loader
{
    public PPTextMesh loadingLabel;
}
