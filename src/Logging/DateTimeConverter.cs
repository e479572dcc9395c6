/*
 * A log4net pattern converter that writes one fixed UTC timestamp, captured when the class is
 * first used, in the format named by the pattern option.
 */
using System;
using System.IO;
using log4net.Util;

namespace FMB.Configurator.Logging
{
    public sealed class DateTimeConverter : PatternConverter
    {
        private static readonly DateTime StartTime = DateTime.UtcNow;

        protected override void Convert(TextWriter writer, object state)
        {
            writer.Write(StartTime.ToString(Option));
        }
    }
}
