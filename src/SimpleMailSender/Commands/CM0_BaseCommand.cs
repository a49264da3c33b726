namespace Commands
{
    using MailConfig;
    using SimpleMailSender;
    using System.Data.SQLite;
    using X.CommLib.Consoles;
    using X.CommLib.Logs;
    using X.CommLib.Net.Email;

    /// <summary>
    /// Base of the mail commands. Each run builds a fresh AppSetting and database, and every posted
    /// log message goes both to the log and to the console.
    /// </summary>
    internal abstract class BaseCommand : ConsoleCommand
    {
        protected BaseCommand()
        {
            // Every PostLoggingMessage call from a derived command ends up in LogControl.
            this.OnLogginEvent += this.LogControl;
        }

        protected AppSetting CreateSettings()
        {
            return new AppSetting();
        }

        protected EmailDataBase LoadDatabase(AppSetting setting)
        {
            EmailDataBase db = new EmailDataBase();
            // Opens the file at DataBaseFilePath without a password; with base(true) this also
            // creates or extends the table.
            db.Load(setting.DataBaseFilePath, null);
            return db;
        }

        /// <summary>
        /// Subject and body files are read again on every call, then filled from the work item's
        /// parameters. Any failure propagates to the caller.
        /// </summary>
        protected void SendMail(WorkItem workItem, AppSetting setting)
        {
            var mailInfo = new MailConfigProvider(setting);

            ToEmail toEmail = new ToEmail() { Address = workItem.Address };
            FromEmail fromEmail = mailInfo.FromEmail();
            string mailSubject = mailInfo.MailSubject();
            string mailBody = mailInfo.MailBody();

            SmtpConfig smtpConfig = mailInfo.SmtpConfig();

            var emailParam = workItem.GetEmailParam();
            mailSubject = emailParam.FormatContent(mailSubject);
            mailBody = emailParam.FormatContent(mailBody);

            MailSendHelper.SendEmailCore(fromEmail, toEmail, mailSubject, mailBody, smtpConfig);
        }

        private void LogControl(object sender, LoggingEventArgs e)
        {
            LogHelper.WriteLog(sender, e);
            ConsoleCommand.WriteMessageLine(e);
        }
    }
}
