/*
 * Runs the console main menu as a loop. Each pass clears the screen, prints the header, rebuilds
 * the shortcut table and menu lines, reads one key and runs the matching command. The loop ends
 * when the key has no command or maps to ExitCommand.
 */
namespace ConsoleMenu {
    using System;
    using Startup;
    using StringTable;
    using SendMail;
    using SampleMail;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using X.CommLib.Consoles;
    using Import;
    using Reports;
    using OpenFolder;
    using NoOpMenu;
    internal class MainMenuCommand :ConsoleCommand {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RunCommand() {
            do {
                Console.Clear();
                ShowMenuHead();
                Console.WriteLine();
            }
            while (ShowMenuAndRunChoice());
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ShowMenuAndRunChoice() {
            var commands = new ConsoleCommand[] {new SendMailCommand(), new SendSampleMailCommand(), new ImportEmailCommand(), new ExportReportCommand(), new OpenWorkingFolderCommand()};
            IDictionary<char, ConsoleCommand> shortcuts = new ConcurrentDictionary<char, ConsoleCommand>();
            for (int i = 0;i < commands.Length;i++) {
                // The i-th character of the looked-up key string, upper-cased, becomes the
                // shortcut for commands[i]. That string needs at least five characters or indexing
                // throws, and a repeated key makes Add throw.
                char key = char.ToUpper(Lookup.GetString(1576)[i]);
                shortcuts.Add(key, commands[i]);
            }
            // The fixed keys are added after the generated ones, so a generated key of H, R or Q
            // would collide here and throw.
            shortcuts.Add('H', new HelpFile.OpenHelpCommand());
            shortcuts.Add('R', new Help.OpenHelpCommand());
            shortcuts.Add('Q', new ExitCommand());
            var menuLayout = string.Format(Lookup.GetString(1646), Lookup.GetString(1576).Substring(0, commands.Length));
            var lines = new List<string>();
            // Each character of the formatted layout gives one line: a known shortcut prints as
            // its key and menu name, and any other character prints as an empty line.
            foreach (var layoutChar in menuLayout.ToCharArray()) {
                char upperChar = char.ToUpper(layoutChar);
                ConsoleCommand command;
                lines.Add(shortcuts.TryGetValue(upperChar, out command) ? string.Format(Lookup.GetString(1666), upperChar, command.MenuName) : string.Empty);
            }
            lines.Add(string.Empty);
            Array.ForEach(lines.ToArray(), line => Console.WriteLine(string.Format(Lookup.GetString(3164), line)));
            Console.Write(Lookup.GetString(1686));
            var pressedKey = Console.ReadKey();
            var choice = char.ToUpper(pressedKey.KeyChar);
            ConsoleCommand chosenCommand;
            // An unknown key ends the menu just as Q does, and ExitCommand is never run.
            if (!shortcuts.TryGetValue(choice, out chosenCommand) || chosenCommand.GetType() == typeof (ExitCommand))
                return false;

            RunCommand(chosenCommand);
            return true;
        }
    }
}
