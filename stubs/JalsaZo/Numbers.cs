// The maker's library JalsaZo, which can't be fetched: its number helpers, written from their callers.
using System;
using System.Globalization;

namespace JalsaZo.Numbers
{
    public static class xShrink
    {
        static readonly string[] Suffixes = { "K", "M", "B", "T" };

        // Below 1000 as it is, then one decimal and K, M, B or T: 1500 is "1.5K", 2000000 is "2M".
        public static string Shrink(this long value)
        {
            if (Math.Abs(value) < 1000) return value.ToString(CultureInfo.InvariantCulture);
            double shown = value;
            int suffix = -1;
            while (Math.Abs(shown) >= 1000 && suffix < Suffixes.Length - 1)
            {
                shown /= 1000;
                suffix++;
            }
            return (Math.Truncate(shown * 10) / 10).ToString("0.#", CultureInfo.InvariantCulture) + Suffixes[suffix];
        }
    }

    public static class xRandom
    {
        static readonly Random random = new Random();

        // Shuffles the array in place.
        public static void Randomize<T>(T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (array[i], array[j]) = (array[j], array[i]);
            }
        }
    }
}
