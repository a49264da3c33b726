namespace SimpleMailSender
{
    using X.CommLib.Miscellaneous;

    /// <summary>
    /// Every data file path is built under WorkingDirectory, so relocating the data files only
    /// means changing that one property.
    /// </summary>
    public class AppSetting : AppConfigReader
    {
        public string DataBaseFilePath
        {
            get
            {
                return System.IO.Path.Combine(this.WorkingDirectory, "Email.db");
            }
        }

        public string HelpFilePath
        {
            get
            {
                return System.IO.Path.Combine(this.WorkingDirectory, "Help.txt");
            }
        }

        public string MailBodyFilePath
        {
            get
            {
                return System.IO.Path.Combine(this.WorkingDirectory, "MailBody.txt");
            }
        }

        public string MailSubjectFilePath
        {
            get
            {
                return System.IO.Path.Combine(this.WorkingDirectory, "MailSubject.txt");
            }
        }

        public string WorkingDirectory
        {
            get
            {
                return X.CommLib.AppPathBase.RunPath;
            }
        }
    }
}
