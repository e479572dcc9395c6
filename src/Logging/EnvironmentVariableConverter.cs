/*
 * A log4net pattern converter that writes the value of the environment variable named by its
 * option.
 */
using System;
using System.IO;
using log4net.Util;

namespace FMB.Configurator.Logging
{
    /// <summary>
    /// Converts environment variable to its value
    /// </summary>
    public sealed class EnvironmentVariableConverter : PatternConverter
    {
        /// <inheritdoc/>
        protected override void Convert(TextWriter writer, object state)
        {
            // Scopes are searched in this order and the first non-empty value wins. If the
            // variable is empty or unset in all three, nothing is written.
            var targets = new[] 
            {
                EnvironmentVariableTarget.Process,
                EnvironmentVariableTarget.User,
                EnvironmentVariableTarget.Machine
            };
            var variable = Option;
            foreach (var target in targets)
            {
                var result = Environment.GetEnvironmentVariable(variable, target);
                if(!String.IsNullOrEmpty(result))
                {
                    writer.Write(result);
                    return;
                }
            }
        }
    }
}
