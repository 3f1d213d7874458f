/*
 * Static helpers: a random float between two bounds from Unity's Random, and text for a long from
 * xShrink.
 */
using JalsaZo.Numbers;

using UnityEngine;



namespace SimpleUtils
{
    public class SimpleMath
    {
        public static float GetRandomNumber(float minimum, float maximum)
        {
            return Random.Range(minimum, maximum);
        }



        public static string ConvertLongToString(long value)
        {
            return xShrink.Shrink(value);
        }
    }
}
