using System;

namespace FMB.Configurator.Converters.Helpers
{
    class StorageSize
    {
        /// <summary>
        /// 1024 * 1024 bytes.
        /// </summary>
        const double BytesInMegaByte = 1048576;

        public ulong Bytes { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageSize"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        private StorageSize(ulong value)
        {
            Bytes = value;
        }

        /// <summary>
        /// Binary megabytes, e.g. 1572864 bytes gives 1.5.
        /// </summary>
        public double MegaBytes { get { return this.Bytes / BytesInMegaByte; } }

        /// <summary>
        /// Froms the bytes.
        /// </summary>
        /// <param name="value">The value.</param>
        public static StorageSize FromBytes(ulong value)
        {
            return new StorageSize(value);
        }

        /// <summary>
        /// Gets the highest unit value.
        /// </summary>
        /// <param name="expandMegaBytes">if set to <c>true</c> [expand mega bytes].</param>
        public string GetHighestUnitValue(bool expandMegaBytes = false)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            // Units below this index are floored to whole numbers; with expandMegaBytes, MB and up
            // keep two decimals, otherwise only GB and TB do.
            var maxUnitValue = expandMegaBytes ? 2 : 3;
            for (var i = 0; i < units.Length; i++)
            {
                // Values equal to the next unit stay in the lower unit, e.g. 1024 bytes gives
                // "1024 B" and 1536 bytes gives "1 KB".
                if (this.Bytes <= Math.Pow(1024, i + 1))
                {
                    var result = this.Bytes / Math.Pow(1024, i);
                    if (i < maxUnitValue)
                    {
                        return $"{Math.Floor(result)} {units[i]}";
                    }

                    return $"{result.ToString("0.##")} {units[i]}";
                }
            }

            // Reached only above 1024^5 bytes; prints "0B" with no space, unlike the other
            // results.
            return 0 + "B";
        }
    }
}
