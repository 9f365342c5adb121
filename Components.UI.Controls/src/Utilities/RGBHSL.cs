namespace Components.UI.Controls.Utilities
{
    /// <summary>Colour arithmetic on RGB triples.</summary>
    public static class RGBHSL
    {
        /// <summary>
        /// Writes into result the colour at weight t (0 gives from, 1 gives to) between two
        /// colours, component by component.
        /// </summary>
        public static void InterpolateColor(float[] from, float[] to, float[] result, float t)
        {
            for (int i = 0; i < result.Length; i++)
                result[i] = from[i] + (to[i] - from[i]) * t;
        }
    }
}
