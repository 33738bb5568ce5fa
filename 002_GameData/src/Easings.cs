/// <summary>
/// Easing curves from one value to another over t from 0 to 1.
/// </summary>
public static class Easings
{
    /// <summary>
    /// Speeds up over the first half and slows down over the second.
    /// </summary>
    public static float easeInOutQuad(float from, float to, float t)
    {
        var eased = t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
        return from + (to - from) * eased;
    }
}
