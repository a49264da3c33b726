namespace SimpleMailSender.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Import;
    using Reports;
    using Startup;
    using Xunit;

    public class DataTests
    {
        [Fact]
        public void ImportStoresValidRowsUnsentLogsTheInvalidAndSkipsRepeats()
        {
            EmailDataBase dataBase = TestHelpers.NewDataBase();
            // StartLogging is non-public and static, so it is called through reflection. It makes
            // the invalid-address warning also reach Mail.log, which is checked below.
            typeof(ProgramEntry).GetMethod("StartLogging", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // The header row names the columns. One of the three data rows is not an address, so 2
            // rows are expected to import.
            string csv = TestHelpers.WriteFile("import.csv", "Address,Name\nalice@example.com,Alice\nnot-an-address,Bad\nbob@example.com,Bob\n");

            string output = TestHelpers.RunWithFileDialog(new ImportEmailCommand(), csv);

            Assert.Contains("将导入2条地址数据。", output);
            Assert.Contains("导入2条地址数据成功。", output);
            Assert.Contains("无效邮箱地址not-an-address，已忽略。", output);
            Assert.Contains("无效邮箱地址not-an-address，已忽略。", File.ReadAllText(Path.Combine(new AppSetting().WorkingDirectory, "Logs", "Mail.log")));
            var items = dataBase.QueryWorkItems(WorkStatus.None).ToArray();
            Assert.Equal(new[] { "alice@example.com", "bob@example.com" }, items.Select(item => item.Address));
            Assert.Contains(Tuple.Create("Name", "Bob"), items[1].GetEmailParam().EmailParamList);

            // A second import of the same file adds nothing, because both valid addresses are
            // already stored.
            Assert.Contains("导入0条地址数据成功。", TestHelpers.RunWithFileDialog(new ImportEmailCommand(), csv));
        }

        [Fact]
        public void ImportTakesATextFileAndRefusesACsvWithoutAddress()
        {
            EmailDataBase dataBase = TestHelpers.NewDataBase();

            // The blank line between the two addresses is skipped, so this file adds exactly 2
            // rows.
            TestHelpers.RunWithFileDialog(new ImportEmailCommand(), TestHelpers.WriteFile("import.txt", "carol@example.com\n\ndave@example.com\n"));
            // The header has no Address column, so the whole file is refused and the count stays
            // at 2.
            string output = TestHelpers.RunWithFileDialog(new ImportEmailCommand(), TestHelpers.WriteFile("bad.csv", "Mail,Name\neve@example.com,Eve\n"));

            Assert.Equal(2, dataBase.GetCount());
            Assert.Contains("Csv文件格式错误。", output);
        }

        [Fact]
        public void ExportWritesTheRowsOfTheChosenStatusToTheDesktop()
        {
            EmailDataBase dataBase = TestHelpers.NewDataBase();
            dataBase.ImportEmailAddresses(new[] { new EmailData { Address = "alice@example.com" }, new EmailData { Address = "bob@example.com" } });
            dataBase.SetWorkItemStatus("bob@example.com", WorkStatus.Failed, "refused");
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Directory.CreateDirectory(desktop);
            // This snapshot lets the new report be found as the only file that was not already
            // there.
            var before = Directory.GetFiles(desktop);

            Assert.Contains("导出完成.", TestHelpers.Run(new ExportReportCommand(), "3\n\n"));
            // Answering Q must write no file, or Single below would see two new files.
            TestHelpers.Run(new ExportReportCommand(), "Q\n");

            string file = Directory.GetFiles(desktop).Except(before).Single();
            Assert.Contains("邮件发送工作报表_发送失败_", file);
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            // The file holds a header line plus bob's failed row. Alice is still unsent and is
            // left out.
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Failed,refused,", lines[1]);
            Assert.Contains("bob@example.com", lines[1]);
        }

        [Fact]
        public void StatusFiltersAndTodaysCountSeeOnlyTheirRows()
        {
            EmailDataBase dataBase = TestHelpers.NewDataBase();
            dataBase.ImportEmailAddresses(new[] { "a@example.com", "b@example.com", "c@example.com" }.Select(address => new EmailData { Address = address }).ToArray());
            dataBase.SetWorkItemStatus("a@example.com", WorkStatus.Successful, string.Empty);
            dataBase.SetWorkItemStatus("b@example.com", WorkStatus.Failed, "refused");

            Assert.Equal("a@example.com", dataBase.QueryWorkItems(WorkStatus.Successful).Single().Address);
            Assert.Equal("refused", dataBase.QueryWorkItems(WorkStatus.Failed).Single().LastMessage);
            Assert.Equal("c@example.com", dataBase.GetNextIdleWorkItem().Address);
            // A null status means no filter, so all 3 rows are returned.
            Assert.Equal(3, dataBase.QueryWorkItems(null).Count());
            Assert.Equal(1, dataBase.GetCount(WorkStatus.None));
            // Only the two rows whose status was set today count. c is still unsent and does not.
            Assert.Equal(2, dataBase.GetCountToday());
            var countForDay = typeof(EmailDataBase).GetMethod("GetCountForDay", BindingFlags.NonPublic | BindingFlags.Instance);
            // GetCountForDay is private and returns a long. Zero for both tomorrow and yesterday
            // shows that it counts one day only.
            Assert.Equal(0L, countForDay.Invoke(dataBase, new object[] { DateTime.Now.AddDays(1) }));
            Assert.Equal(0L, countForDay.Invoke(dataBase, new object[] { DateTime.Now.AddDays(-1) }));
        }
    }
}
