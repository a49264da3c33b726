namespace SendMail
{
    using Commands;
    using SimpleMailSender;
    using System;
    using System.ComponentModel;
    using X.CommLib.Consoles;

    [Description("发送邮件")]
    internal class SendMailCommand : BaseCommand
    {
        public override string Helper()
        {
            return "向所有未发送的邮件地址发送邮件。";
        }

        protected override void RunCommand()
        {
            AppSetting setting = this.CreateSettings();
            EmailDataBase dataBase = this.LoadDatabase(setting);

            WorkItem workItem;
            // The loop ends only because each fetched item leaves None: both branches set it to
            // Successful or Failed.
            while ((workItem = dataBase.GetNextIdleWorkItem()) != null)
            {
                try
                {
                    this.SendMail(workItem, setting);
                    dataBase.SetWorkItemStatus(workItem.Address, WorkStatus.Successful, string.Empty);
                    this.PostLoggingMessage(string.Format("发送至{0}成功。", workItem.Address));
                }
                catch (Exception ex)
                {
                    // The innermost exception's message is stored so the report shows the
                    // underlying cause.
                    dataBase.SetWorkItemStatus(workItem.Address, WorkStatus.Failed, ex.GetBaseException().Message);
                    this.PostLoggingMessage(string.Format("发送至{0}失败。", workItem.Address), ex.GetBaseException());
                }
            }

            ConsoleCommand.WriteLines(1);
            // The first count covers rows updated today, whatever their result. The second counts
            // every Failed row, not just today's.
            ConsoleCommand.WriteMessageLine(string.Format("今日已处理{0}个地址，共{1}个发送失败。", dataBase.GetCountToday(), dataBase.GetCount(WorkStatus.Failed)));
            ConsoleCommand.WaiteAnyKey("发送完成。", null);
        }
    }
}
