[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SimpleMailSender.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using ConsoleMenu;
    using OpenFolder;
    using Xunit;

    /// <summary>
    /// These tests change process-wide state (the console, PATH, the help file on disk), which is
    /// why parallel test runs are disabled for the assembly.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void StartPrintsTheWholeMenuAndAnUnknownKeyQuits()
        {
            // With empty input there is no known key to read, so the menu returns after printing
            // once.
            string output = TestHelpers.Run(new MainMenuCommand());

            Assert.Contains("1. 发送邮件", output);
            Assert.Contains("2. 发送测试邮件", output);
            Assert.Contains("3. 导入邮件地址", output);
            Assert.Contains("4. 导出工作报表", output);
            Assert.Contains("5. 打开工作目录", output);
            Assert.Contains("H. 打开帮助文件", output);
            Assert.Contains("R. 帮助", output);
            Assert.Contains("Q. 退出", output);
        }

        [Fact]
        public void MissingHelpFileIsShownAndTheMenuComesBack()
        {
            string helpFile = new AppSetting().HelpFilePath;
            // The finally block puts the help file back so that later tests still find it.
            File.Move(helpFile, helpFile + ".bak");
            try
            {
                Assert.Contains("找不到帮助文件", TestHelpers.Run(new HelpFile.OpenHelpCommand()));
            }
            finally
            {
                File.Move(helpFile + ".bak", helpFile);
            }
        }
   
        [Fact]
        public void OpenWorkingFolderHandsTheFolderToTheDesktopOpener()
        {
            string bin = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "opener")).FullName;
            string opened = Path.Combine(bin, "opened");
            File.Delete(opened);
            // The fake opener writes its first argument to a temp file and then renames it. The
            // polled file therefore appears only when complete.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\nprintf %s \"$1\" > " + opened + ".tmp && mv " + opened + ".tmp " + opened + "\n");
            Process.Start("chmod", "+x " + bin + "/xdg-open").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Putting this directory first on PATH means it is found before any system opener. The
            // old PATH is restored afterwards.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                TestHelpers.Run(new OpenWorkingFolderCommand());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // The opener may finish after the command returns, so this waits up to 50 × 100 ms = 5
            // s.
            for (int i = 0; i < 50 && !File.Exists(opened); i++)
            {
                Thread.Sleep(100);
            }

            Assert.Equal(new AppSetting().WorkingDirectory, File.ReadAllText(opened));
        }
    }
}
