using System;

namespace Framework.UI
{
    /// <summary>
    /// Small arithmetic helpers.
    /// </summary>
    public static class MathUtilities
    {
        /// <summary>The ratio in lowest terms: 1920:1080 gives 16:9; a zero part leaves the ratio as it is.</summary>
        public static Tuple<int, int> Simplify(Tuple<int, int> ratio)
        {
            int a = Math.Abs(ratio.Item1), b = Math.Abs(ratio.Item2);
            while (b != 0)
            {
                int t = a % b;
                a = b;
                b = t;
            }
            return a <= 1 ? ratio : new Tuple<int, int>(ratio.Item1 / a, ratio.Item2 / a);
        }
    }
}
