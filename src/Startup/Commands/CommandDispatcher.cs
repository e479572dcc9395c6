/*
 * Runs one console command picked from a set and fed the process arguments. DispatchCommand picks
 * the command and lets its option set consume the arguments. It then checks required options and
 * calls Run. GetMatchingCommand and CommandMatchesArgument choose by the first argument when there
 * are several commands. For example, with the load and open commands and the arguments "load
 * --config=a --localization=b", "load" selects the load command and the other two set its options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ManyConsole;

namespace FMB.Configurator.Startup.Commands
{
    public static class CommandDispatcher
    {
        public static void DispatchCommand(IEnumerable<ConsoleCommand> commands, string[] arguments)
        {
            var consoleCommands = commands as ConsoleCommand[] ?? commands.ToArray();
            if (!consoleCommands.Any())
            {
                return;
            }

            ConsoleCommand matchingCommand;
            // A lone command parses all the arguments as its options.
            if (consoleCommands.Count() == 1)
            {
                matchingCommand = consoleCommands.First();
                matchingCommand.GetActualOptions().Parse(arguments);
            }
            else
            {
                // With several commands and no arguments, nothing runs and no error is raised.
                if (!arguments.Any())
                {
                    return;
                }

                matchingCommand = GetMatchingCommand(consoleCommands, arguments.First());
                if (matchingCommand == null)
                {
                    throw new ConsoleHelpAsException("Command name not recognized.");
                }

                // The command name itself is skipped. Any arguments the options do not consume are
                // dropped, because Run always gets an empty array.
                matchingCommand.GetActualOptions().Parse(arguments.Skip(1));
            }

            matchingCommand.CheckRequiredArguments();
            matchingCommand.Run(new string[0]);
        }

        private static ConsoleCommand GetMatchingCommand(IEnumerable<ConsoleCommand> commands, string name)
        {
            return commands.FirstOrDefault(c => CommandMatchesArgument(c, name));
        }

        /// <summary>
        /// The name or any alias matches, ignoring case. A null or empty argument never matches.
        /// </summary>
        private static bool CommandMatchesArgument(ConsoleCommand command, string arg)
        {
            if (String.IsNullOrEmpty(arg))
            {
                return false;
            }

            if (arg.Equals(command.Command, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (command.Aliases == null || command.Aliases.Count <= 0) return false;
            foreach (var alias in command.Aliases)
            {
                if (arg.Equals(alias, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
