// Stand-in for External.SimpleRNG, the outside random-number helper that ObveNex (Dataset.cs,
// Set.cs) draws its generated data from. The original can't be had here; this is own code with
// the same calls: a seedable uniform source (System.Random), a Box-Muller normal and an
// inverse-CDF exponential.
using System;

namespace External
{
    public static class SimpleRNG
    {
        private static readonly object _lock = new object();
        private static Random _random = new Random();
        // Mixed into the time seed so two calls within one clock tick still get different seeds.
        private static int _seedCount = 0;

        // Set by SetSeed: the clock seeds below then derive from it, so a seeded run repeats.
        private static long? _fixedTicks;

        /// <summary>
        /// Restarts the sequence from a fixed seed; the same seed gives the same draws.
        /// </summary>
        public static void SetSeed(int seed)
        {
            lock (_lock)
            {
                _random = new Random(seed);
                _fixedTicks = seed;
                _seedCount = 0;
            }
        }

        /// <summary>
        /// Restarts the sequence from the system clock.
        /// </summary>
        public static void SetSeedFromSystemTime()
        {
            long ticks = _fixedTicks ?? DateTime.Now.Ticks;
            lock (_lock)
            {
                _seedCount++;
                int seed = (int)(ticks ^ (ticks >> 32)) ^ (_seedCount * 7919);
                _random = new Random(seed);
            }
        }

        /// <summary>
        /// Uniform on [0, 1): can be 0, never 1, so (int)(GetUniform() * n) is always a valid index
        /// below n.
        /// </summary>
        public static double GetUniform()
        {
            lock (_lock)
            {
                return _random.NextDouble();
            }
        }

        /// <summary>
        /// Normal with the given mean and standard deviation (Box-Muller). sd must be positive.
        /// </summary>
        public static double GetNormal(double mean, double standardDeviation)
        {
            if (standardDeviation <= 0.0)
            {
                throw new ArgumentOutOfRangeException("standardDeviation", standardDeviation, "Standard deviation must be positive.");
            }
            // 1 - u lies in (0, 1], so the logarithm is finite.
            double u1 = 1.0 - GetUniform();
            double u2 = GetUniform();
            double r = Math.Sqrt(-2.0 * Math.Log(u1));
            double z = r * Math.Cos(2.0 * Math.PI * u2);
            return mean + standardDeviation * z;
        }

        /// <summary>
        /// Exponential with the given mean (inverse CDF: -mean * ln(1 - u)). mean must be positive.
        /// </summary>
        public static double GetExponential(double mean)
        {
            if (mean <= 0.0)
            {
                throw new ArgumentOutOfRangeException("mean", mean, "Mean must be positive.");
            }
            return -mean * Math.Log(1.0 - GetUniform());
        }
    }
}
