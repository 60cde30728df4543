/*
 * Copies length elements starting at index into a new array, throwing via Array.Copy when the
 * range overruns.
 */
using System;

namespace PlayerViewModel.Moduls.FFMpegFilterBuilder
{
    public static class Extentions
    {
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }
    }
}
