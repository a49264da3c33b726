namespace Reports
{
    using CsvHelper;
    using Commands;
    using SimpleMailSender;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using X.CommLib.Consoles;

    [Description("导出工作报表")]
    internal class ExportReportCommand : BaseCommand
    {
        public override string Helper()
        {
            return "将所有操作指定的工作报表导出。";
        }

        protected override void RunCommand()
        {
            var menuItems = new Dictionary<char, string>() 
            { 
                { '1', "所有邮件" }, 
                { '2', "发送成功" }, 
                { '3', "发送失败" }, 
                { '4', "未发送" }, 
            };

            // 'Q' or 'q' backs out. Any other key indexes menuItems below, so it must be one of
            // the dictionary keys.
            char selected = ConsoleCommand.WaitSelectOption("导出工作报表", menuItems, true, 2);
            if (selected == 'Q' || selected == 'q')
            {
                return;
            }

            ConsoleCommand.WriteLines(1);
            ConsoleCommand.WriteMessageLine("开始查询...");

            string desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The menu label and a seconds-resolution timestamp go into the name, so separate
            // exports land in separate files.
            string subFileName = string.Format("邮件发送工作报表_{0}_{1:yyyyMMddHHmmss}.csv", menuItems[selected], DateTime.Now);
            string filePath = Path.Combine(desktopFolder, subFileName);
            ConsoleCommand.WriteMessageLine(string.Format("导出至{0}...", filePath));

            // For '1' the status stays null, and QueryWorkItems receives null for the all-mails
            // choice.
            WorkStatus? status = null;
            switch (selected)
            {
                case '2':
                    status = WorkStatus.Successful;
                    break;

                case '3':
                    status = WorkStatus.Failed;
                    break;

                case '4':
                    status = WorkStatus.None;
                    break;
            }

            AppSetting setting = this.CreateSettings();
            EmailDataBase dataBase = this.LoadDatabase(setting);
            var collection = dataBase.QueryWorkItems(status);

            using (var stream = File.OpenWrite(filePath))
            using (var sw = new StreamWriter(stream, Encoding.Default))
            using (var csv = new CsvWriter(sw))
            {
                csv.WriteRecords(collection);
            }

            ConsoleCommand.WriteLines(1);
            ConsoleCommand.WaiteAnyKey("导出完成.", null);
        }
    }
}
