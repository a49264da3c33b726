// Stand-in for the maker's X.CommLib (not served anywhere): the console command base of the menu and its commands.
namespace X.CommLib.Consoles
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using X.CommLib.Logs;

    public abstract class ConsoleCommand
    {
        public event EventHandler<LoggingEventArgs> OnLogginEvent;

        public virtual string MenuName
        {
            get
            {
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(DescriptionAttribute));
                return description != null ? description.Description : this.GetType().Name;
            }
        }

        public virtual string Helper()
        {
            return string.Empty;
        }

        protected abstract void RunCommand();

        public static void RunCommand(ConsoleCommand command)
        {
            try
            {
                WriteLines(1);
                WriteMessageLine(command.MenuName);
                WriteMessageLine(command.Helper());
                command.RunCommand();
            }
            catch (Exception ex)
            {
                WriteMessageLine(ex.Message);
                WaiteAnyKey(null, null);
            }
        }

        public static void ShowMenuHead()
        {
            WriteMessageLine(AppDomain.CurrentDomain.FriendlyName);
        }

        protected void PostLoggingMessage(string message, Exception exception = null)
        {
            this.OnLogginEvent?.Invoke(this, new LoggingEventArgs(message, exception));
        }

        public static void WriteMessageLine(string message)
        {
            Console.WriteLine(message);
        }

        public static void WriteMessageLine(LoggingEventArgs e)
        {
            WriteMessageLine(e.Exception == null ? e.Message : e.Message + " " + e.Exception.Message);
        }

        public static void WriteLines(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Console.WriteLine();
            }
        }

        public static char WaitSelectOption(string title, IDictionary<char, string> options, bool allowQuit, int indent)
        {
            WriteMessageLine(title);
            string tabs = new string('\t', indent);
            foreach (var option in options)
            {
                WriteMessageLine(string.Format("{0}{1}. {2}", tabs, option.Key, option.Value));
            }

            if (allowQuit)
            {
                WriteMessageLine(tabs + "Q. 返回");
            }

            while (true)
            {
                char key = char.ToUpper(ReadKey());
                if (options.ContainsKey(key) || key == 'Q')
                {
                    return key;
                }
            }
        }

        public static void WaiteAnyKey(string message, string tip)
        {
            WriteMessageLine(message);
            WriteMessageLine(tip ?? "按任意键继续...");
            ReadKey();
        }

        // At a terminal a key press; with input redirected the next character that is not a line break, Q at its end.
        private static char ReadKey()
        {
            if (!Console.IsInputRedirected)
            {
                return Console.ReadKey().KeyChar;
            }

            int read;
            do
            {
                read = Console.In.Read();
            }
            while (read == '\r' || read == '\n');
            return read < 0 ? 'Q' : (char)read;
        }
    }
}
