/// <summary>
/// Small helpers shared by the graphs; Remap can be called as ExtensionMethods.Remap(v, ...) or v.Remap(...).
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Maps value linearly from the range from1..to1 onto from2..to2, without clamping; reversed
    /// ranges work too. With 0..10 onto 0..100, 2.5 becomes 25.
    /// </summary>
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        // Multiplies before dividing, so whole-number inputs land exactly on grid values.
        return from2 + (value - from1) * (to2 - from2) / (to1 - from1);
    }
}
