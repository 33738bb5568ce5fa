/*
 * Marker attribute placed on string fields that hold a sound alias, as in PPAudioClipAlias.
 */
using UnityEngine;

public class PPSoundAliasAttribute : PropertyAttribute
{
}
