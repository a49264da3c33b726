namespace Import
{
    using CsvHelper;
    using Commands;
    using SimpleMailSender;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Net.Mail;
    using System.Text;
    using System.Windows.Forms;
    using X.CommLib.Consoles;
    using X.CommLib.Miscellaneous;

    [Description("导入邮件地址")]
    internal class ImportEmailCommand : BaseCommand
    {
        public override string Helper()
        {
            return "选择文件并导入。\r\n\t\t\t\t格式为Csv，其中包含邮箱地址及对应邮件模板参数列表。";
        }

        protected override void RunCommand()
        {
            string desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            OpenFileDialog dialog = new OpenFileDialog()
            {
                Title = "选择收件人Csv文件",
                InitialDirectory = desktopFolder,
                DefaultExt = ".csv",
                Filter = "Csv files (*.csv)|*.csv|CSV File(*.CSV)|*.CSV|All files (*.*)|*.*"
            };

            // A cancelled dialog returns before anything is read or written.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string filePath = dialog.FileName;
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                throw new FileNotFoundException("文件不存在。", filePath);
            }

            this.PostLoggingMessage("开始导入邮件地址...");

            var emailDatas = this.LoadFromFile(filePath);

            ConsoleCommand.WriteLines(1);
            this.PostLoggingMessage(string.Format("将导入{0}条地址数据。", emailDatas.Length));

            var setting = this.CreateSettings();
            EmailDataBase db = this.LoadDatabase(setting);
            // The returned count comes from the database and can be lower than emailDatas.Length,
            // which is the number of parsed rows.
            int row = db.ImportEmailAddresses(emailDatas);

            ConsoleCommand.WriteLines(1);
            this.PostLoggingMessage(string.Format("导入{0}条地址数据成功。", row));

            ConsoleCommand.WriteLines(1);
            ConsoleCommand.WaiteAnyKey("导入成功。", null);
        }

        /// <summary>
        /// A file ending in .csv is parsed with headers. Any other file is read as one address per
        /// line.
        /// </summary>
        private EmailData[] LoadFromFile(string filePath)
        {
            EmailData[] emailDatas;
            string extension = Path.GetExtension(filePath);
            if (extension.Same(".csv", true))
            {
                emailDatas = this.LoadFromCsv(filePath);
            }
            else
            {
                // Each line is normalized, blank or invalid lines are dropped, and the kept
                // addresses get empty EmailParams.
                emailDatas = Array.ConvertAll(Array.FindAll(Array.ConvertAll(File.ReadAllLines(filePath), AdjustNewMailAddress), address => address != null), address => new EmailData
                {
                    Address = address,
                    EmailParams = string.Empty
                });
            }

            // LoadFromCsv never adds nulls, so this filter only guards the combined result.
            return Array.FindAll(emailDatas, emailData => emailData != null);
        }

        private EmailData[] LoadFromCsv(string filePath)
        {
            var list = new List<EmailData>();
            string[] headers = null;
            using (TextReader reader = new StreamReader(filePath, Encoding.Default))
            using (var csv = new CsvReader(reader))
            {
                while (csv.Read())
                {
                    // The first record read is the header row, and every later record is data.
                    if (headers == null)
                    {
                        csv.ReadHeader();
                        headers = csv.Context.HeaderRecord;
                        continue;
                    }

                    // The Address column is looked up per data row. A file with only a header row
                    // imports nothing instead of throwing.
                    int index = Array.FindIndex(headers, header => header.Same("Address", false));
                    if (index == -1)
                    {
                        throw new FormatException("Csv文件格式错误。");
                    }

                    string address = AdjustNewMailAddress(csv.GetField<string>(index));
                    if (address == null)
                    {
                        continue;
                    }

                    // Every named column, Address included, becomes a template parameter keyed by
                    // its header text.
                    EmailParam emailParam = this.GetEmailParam(csv, headers);

                    EmailData emailData = new EmailData()
                    {
                        Address = address,
                    };
                    emailData.SetParams(emailParam);
                    list.Add(emailData);
                }
            }
            return list.ToArray();
        }

        private EmailParam GetEmailParam(IReaderRow row, IList<string> headers)
        {
            EmailParam emailParam = new EmailParam();
            // Duplicate header names add two entries. The first one replaces every matching
            // placeholder, so the later one has no effect.
            for (int index = 0; index < headers.Count; index++)
            {
                string header = headers[index];
                if (string.IsNullOrWhiteSpace(header))
                {
                    continue;
                }

                string value = row.GetField(index);
                emailParam.AddParam(header, value);
            }

            return emailParam;
        }

        private string AdjustNewMailAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return null;
            }

            address = address.Trim();
            try
            {
                MailAddress ma = new MailAddress(address);
                return ma.Address;
            }
            catch (Exception ex)
            {
                this.PostLoggingMessage(string.Format("无效邮箱地址{0}，已忽略。", address), ex);
                return null;
            }
        }
    }
}
