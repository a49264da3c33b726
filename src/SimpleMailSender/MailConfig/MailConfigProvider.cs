namespace MailConfig
{
    using SimpleMailSender;
    using System.Configuration;
    using System.IO;
    using X.CommLib.Net.Email;

    /// <summary>
    /// Subject and body come from files named in AppSetting; sender and SMTP come from appSettings
    /// keys in the application config.
    /// </summary>
    internal class MailConfigProvider
    {
        private readonly AppSetting setting;

        public MailConfigProvider(AppSetting setting)
        {
            this.setting = setting;
        }

        public string MailSubject()
        {
            // Trimmed so a trailing newline in the file doesn't end up in the subject; the body is
            // kept as is.
            return File.ReadAllText(this.setting.MailSubjectFilePath).Trim();
        }

        public string MailBody()
        {
            return File.ReadAllText(this.setting.MailBodyFilePath);
        }

        public FromEmail FromEmail()
        {
            // A missing key gives null for that property.
            var appSettings = ConfigurationManager.AppSettings;
            return new FromEmail()
            {
                Address = appSettings["FromAddress"],
                DisplayName = appSettings["FromDisplayName"],
                Password = appSettings["FromPassword"]
            };
        }

        public SmtpConfig SmtpConfig()
        {
            // int.Parse and bool.Parse throw if SmtpPort or SmtpEnableSsl is missing or malformed,
            // so every send fails.
            var appSettings = ConfigurationManager.AppSettings;
            return new SmtpConfig()
            {
                Host = appSettings["SmtpHost"],
                Port = int.Parse(appSettings["SmtpPort"]),
                EnableSsl = bool.Parse(appSettings["SmtpEnableSsl"])
            };
        }
    }
}
