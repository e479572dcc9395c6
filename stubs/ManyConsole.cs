// Stand-in for the ManyConsole library: console commands whose options are parsed by the
// served Mono.Options package. Only the members the configurator calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Options;

namespace ManyConsole
{
    public abstract class ConsoleCommand
    {
        private readonly OptionSet _options = new OptionSet();
        private readonly List<RequiredOption> _requiredOptions = new List<RequiredOption>();

        public string Command { get; private set; }

        public IList<string> Aliases { get; } = new List<string>();

        /// <summary>
        /// The one-line description is ignored in this stub, unlike ManyConsole, which keeps it as
        /// OneLineDescription for the help text.
        /// </summary>
        public ConsoleCommand IsCommand(string command, string oneLineDescription)
        {
            Command = command;
            return this;
        }

        public ConsoleCommand HasRequiredOption(string prototype, string description, Action<string> action)
        {
            var requiredOption = new RequiredOption(prototype.Split('|', '=', ':').First());
            _requiredOptions.Add(requiredOption);
            _options.Add(prototype, description, value =>
            {
                requiredOption.WasIncluded = true;
                action(value);
            });
            return this;
        }

        public OptionSet GetActualOptions()
        {
            return _options;
        }

        /// <summary>
        /// Throws naming the first required option that the parsed arguments left unset.
        /// </summary>
        public void CheckRequiredArguments()
        {
            var missing = _requiredOptions.FirstOrDefault(x => !x.WasIncluded);
            if (missing != null)
            {
                throw new ConsoleHelpAsException($"Missing option: {missing.Name}");
            }
        }

        public abstract int Run(string[] remainingArguments);

        private sealed class RequiredOption
        {
            public RequiredOption(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public bool WasIncluded { get; set; }
        }
    }

    public class ConsoleHelpAsException : Exception
    {
        public ConsoleHelpAsException(string message) : base(message)
        {
        }
    }
}
