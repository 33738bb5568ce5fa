using RalteNex;
using UnityEngine;

/// <summary>
/// Helpers shared by screens and the battle.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// The highest frame time counted as settled.
    /// </summary>
    const float SettledFrameTime = 1f / 25f;
    const int MaxWaitFrames = 30;

    /// <summary>
    /// The four neighbours of a tile.
    /// </summary>
    public static readonly IntVector2[] Directions = { new IntVector2(1, 0), new IntVector2(-1, 0), new IntVector2(0, 1), new IntVector2(0, -1) };

    /// <summary>
    /// True while a loop should wait another frame for the frame rate to settle: until a frame
    /// takes no longer than 1/25 s, or 30 frames have passed.
    /// </summary>
    public static bool WaitFps(ref int counter)
    {
        return ++counter < MaxWaitFrames && Time.deltaTime > SettledFrameTime;
    }
}
