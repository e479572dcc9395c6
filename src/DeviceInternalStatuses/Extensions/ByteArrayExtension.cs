/*
 * Copies length bytes, starting at startIndex in the source, into a new array and returns it.
 */
using System;

namespace FMB.Configurator.DeviceInternalStatuses.Extensions
{
    public static class ByteArrayExtension
    {
        public static byte[] SubArray(this byte[] bytes, int startIndex, int length)
        {
            var result = new byte[length];
            Buffer.BlockCopy(bytes, startIndex, result, 0, length);

            return result;
        }
    }
}
