/*
 * Copies a stream's bytes from its current position into memory and returns them as a single
 * Base64 string.
 */
using System;
using System.IO;

namespace Dortanex.Helpers
{
    public static class Base64
    {
        public static string ConvertTo(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);

            return Convert.ToBase64String(memory.ToArray());
        }
    }
}
