namespace SimpleMailSender.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using X.CommLib;
    using X.CommLib.Consoles;

    internal static class TestHelpers
    {
        // Runs a command as the menu does, with the console's input given and its output returned.
        public static string Run(ConsoleCommand command, string input = "")
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(input));
            try
            {
                ConsoleCommand.RunCommand(command);
            }
            finally
            {
                // Output goes back to the real stdout even if the command throws, so later writes
                // don't land in this StringWriter.
                Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            }

            return output.ToString();
        }

        // Answers the command's file dialog with the path, as a user typing it and pressing Open.
        public static string RunWithFileDialog(ConsoleCommand command, string path)
        {
            // A Forms timer ticks on the thread's message loop, which the modal dialog keeps
            // running, so the tick fires while the dialog is open.
            var timer = new System.Windows.Forms.Timer() { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault();
                // Until a form is open, it keeps ticking every 300 ms.
                if (form == null)
                {
                    return;
                }

                // The timer stops before answering, so the dialog is filled and confirmed only
                // once.
                timer.Stop();
                var controls = Descendants(form).ToList();
                // The first editable (DropDown) combo box is taken as the file-name box.
                controls.OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                controls.OfType<Button>().First(button => button.Text.Contains("Open")).PerformClick();
            };
            timer.Start();
            return Run(command);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // This walks depth-first, listing each control before its children.
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        public static EmailDataBase NewDataBase()
        {
            var setting = new AppSetting();
            // Deleting the file the commands also use gives each test an empty store.
            File.Delete(setting.DataBaseFilePath);
            var dataBase = new EmailDataBase();
            dataBase.Load(setting.DataBaseFilePath, null);
            return dataBase;
        }

        public static string WriteFile(string name, string text)
        {
            // Files are written beside the running program.
            string path = Path.Combine(AppPathBase.RunPath, name);
            File.WriteAllText(path, text);
            return path;
        }
    }

    // An SMTP server on 127.0.0.1:2525 (App.config's) that keeps each mail's recipient and decoded body.
    internal sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// The port is fixed, so only one sink can listen at a time.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 2525);

        public SmtpSink()
        {
            this.listener.Start();
            // A background thread does not keep the process alive while it is blocked in accept.
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// This list is filled on the server thread. The tests read it only after the command has
        /// returned.
        /// </summary>
        public List<Tuple<string, string>> Mails { get; } = new List<Tuple<string, string>>();

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (var client = this.listener.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream()))
                    using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                    {
                        // SMTP clients wait for this greeting before sending anything.
                        writer.WriteLine("220 sink");
                        string line, to = null;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.StartsWith("RCPT TO:"))
                            {
                                // "RCPT TO:" is 8 characters, so "RCPT TO:<a@b>" gives "a@b". Only
                                // the last recipient on a connection is kept.
                                to = line.Substring(8).Trim('<', '>', ' ');
                            }
                            else if (line == "DATA")
                            {
                                writer.WriteLine("354 go on");
                                var lines = new List<string>();
                                while ((line = reader.ReadLine()) != ".")
                                {
                                    lines.Add(line);
                                }

                                // Headers end at the first empty line. The remaining lines are
                                // joined without breaks and decoded as base64 UTF-8.
                                string body = string.Concat(lines.SkipWhile(header => header.Length > 0));
                                this.Mails.Add(Tuple.Create(to, Encoding.UTF8.GetString(Convert.FromBase64String(body))));
                            }

                            // Here line is "." after DATA, so the message is accepted with 250.
                            // QUIT gets 221.
                            writer.WriteLine(line == "QUIT" ? "221 bye" : "250 ok");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw, which ends Serve
            // through the catch.
            this.listener.Stop();
        }
    }
}
