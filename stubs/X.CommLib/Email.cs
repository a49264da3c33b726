// Stand-in for the maker's X.CommLib (not served anywhere): mail addresses, SMTP settings and sending on System.Net.Mail.
namespace X.CommLib.Net.Email
{
    using System.Net;
    using System.Net.Mail;
    using System.Text;

    public class ToEmail
    {
        public string Address { get; set; }
    }

    public class FromEmail
    {
        public string Address { get; set; }

        public string DisplayName { get; set; }

        public string Password { get; set; }
    }

    public class SmtpConfig
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public bool EnableSsl { get; set; }
    }

    public static class MailSendHelper
    {
        public static void SendEmailCore(FromEmail from, ToEmail to, string subject, string body, SmtpConfig smtp)
        {
            using (var message = new MailMessage(new MailAddress(from.Address, from.DisplayName), new MailAddress(to.Address)))
            using (var client = new SmtpClient(smtp.Host, smtp.Port) { EnableSsl = smtp.EnableSsl })
            {
                message.Subject = subject;
                message.Body = body;
                message.SubjectEncoding = message.BodyEncoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(from.Password))
                {
                    client.Credentials = new NetworkCredential(from.Address, from.Password);
                }

                client.Send(message);
            }
        }
    }
}
