/*
 * Writes the full path of the special folder named by the pattern option.
 */
using System;
using System.IO;
using log4net.Util;

namespace FMB.Configurator.Logging
{
    public sealed class SpecialFolderConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            // Parsing ignores case, so "applicationdata" matches ApplicationData, while an unknown
            // name throws.
            var special = Enum.Parse(typeof(Environment.SpecialFolder), Option, true);
            var path = Environment.GetFolderPath((Environment.SpecialFolder)special);
            writer.Write(path);
        }
    }
}
