namespace SampleMail
{
    using Commands;
    using SimpleMailSender;
    using System;
    using System.ComponentModel;
    using X.CommLib.Consoles;

    [Description("发送测试邮件")]
    internal class SendSampleMailCommand : BaseCommand
    {
        public override string Helper()
        {
            return "随机选取一条已导入的地址数据，按其参数发送邮件至测试邮箱。";
        }

        protected override void RunCommand()
        {
            AppSetting setting = this.CreateSettings();
            EmailDataBase dataBase = this.LoadDatabase(setting);
            // Null when no address has been imported.
            WorkItem workItem = dataBase.GetRandomWorkItem();
            if (workItem == null)
            {
                ConsoleCommand.WaiteAnyKey("没有邮件地址，请先导入。", null);
                return;
            }

            ConsoleCommand.WriteMessageLine("请输入测试邮箱地址：");
            string address = Console.ReadLine();
            this.PostLoggingMessage(string.Format("按{0}的参数发送测试邮件至{1}...", workItem.Address, address));
            // Only the in-memory copy is readdressed. The picked row's parameters are used, its
            // database row is left unchanged, and a send failure propagates.
            workItem.Address = address;
            this.SendMail(workItem, setting);

            ConsoleCommand.WriteLines(1);
            ConsoleCommand.WaiteAnyKey("测试邮件发送成功。", null);
        }
    }
}
