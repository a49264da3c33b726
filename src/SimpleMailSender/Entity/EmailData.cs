namespace SimpleMailSender
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using X.CommLib.Miscellaneous;

    public class EmailData
    {
        public string Address { get; set; }

        public string EmailParams { get; set; }

        /// <summary>
        /// A null param is stored as an empty string, which GetEmailParam reads back as an empty
        /// EmailParam.
        /// </summary>
        public void SetParams(EmailParam emailParam)
        {
            if (emailParam == null)
            {
                this.EmailParams = string.Empty;
                return;
            }

            ObjectDetailOutput outpout = new ObjectDetailOutput(emailParam);
            this.EmailParams = outpout.SaveToJsonString(false);
        }

        /// <summary>
        /// Blank stored text yields an empty EmailParam, never null.
        /// </summary>
        public EmailParam GetEmailParam()
        {
            string jsonString = this.EmailParams;
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                return ObjectDetailOutput.LoadFromJsonString<EmailParam>(jsonString);
            }
            else
            {
                return new EmailParam();
            }
        }
    }

    public class EmailParam
    {
        public EmailParam()
        {
            this.EmailParamList = new List<Tuple<string, string>>();
        }

        public List<Tuple<string, string>> EmailParamList { get; set; }

        public void AddParam(string header, string value)
        {
            this.EmailParamList.Add(new Tuple<string, string>(header, value));
        }

        public string FormatContent(string content)
        {
            // Time placeholders are replaced first, so a CSV column named like 当前年 cannot override
            // them.
            content = SupportNowParam(content);

            var list = this.EmailParamList;
            string newContent = FormatContent(content, list);
            return newContent;
        }

        private string FormatContent(string content, List<Tuple<string, string>> emailParams)
        {
            // Null or empty content is returned unchanged.
            if (emailParams == null || string.IsNullOrEmpty(content))
            {
                return content;
            }

            // Replacements run in list order and each replaces every "[header]" occurrence. For
            // example, ("Name","Tom") turns "Hi [Name]" into "Hi Tom", while unknown placeholders
            // stay as written.
            string newContent = emailParams.Aggregate(content, (current, tuple) => current.Replace(string.Format("[{0}]", tuple.Item1), tuple.Item2));
            return newContent;
        }

        private string SupportNowParam(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return content;
            }

            DateTime now = DateTime.Now;
            // The numbers are not zero-padded: May gives "5月", and 9:05 gives "9时" and "5分".
            var paramList = new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("当前年", string.Format("{0}年", now.Year)),
                new Tuple<string, string>("当前月", string.Format("{0}月", now.Month)),
                new Tuple<string, string>("当前日", string.Format("{0}日", now.Day)),
                new Tuple<string, string>("当前时", string.Format("{0}时", now.Hour)),
                new Tuple<string, string>("当前分", string.Format("{0}分", now.Minute)),
                new Tuple<string, string>("当前秒", string.Format("{0}秒", now.Second)),
            };

            string newContent = FormatContent(content, paramList);
            return newContent;
        }
    }
}
