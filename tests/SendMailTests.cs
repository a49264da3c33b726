namespace SimpleMailSender.Tests
{
    using System;
    using System.Linq;
    using SendMail;
    using SampleMail;
    using Xunit;

    public class SendMailTests
    {
        private static EmailDataBase ImportTwo()
        {
            EmailDataBase dataBase = TestHelpers.NewDataBase();
            var rows = new[] { "Alice", "Bob" }.Select(name =>
            {
                var param = new EmailParam();
                param.AddParam("Name", name);
                var row = new EmailData { Address = name.ToLower() + "@example.com" };
                row.SetParams(param);
                return row;
            });
            dataBase.ImportEmailAddresses(rows.ToArray());
            return dataBase;
        }

        [Fact]
        public void SendMailSendsEachUnsentAddressItsOwnMailAndMarksItSent()
        {
            EmailDataBase dataBase = ImportTwo();
            // The sink must be listening before the command connects. Disposing it stops the
            // listener.
            using (var smtp = new SmtpSink())
            {
                Assert.Contains("今日已处理2个地址，共0个发送失败。", TestHelpers.Run(new SendMailCommand(), "\n"));

                Assert.Equal(2, smtp.Mails.Count);
                string aliceBody = smtp.Mails.Single(mail => mail.Item1 == "alice@example.com").Item2;
                Assert.Contains("Alice，您好", aliceBody);
                // The current year in the body shows that a value is filled in when the mail is
                // sent, not taken from the imported row.
                Assert.Contains(DateTime.Now.Year + "年", aliceBody);
                Assert.Equal(2, dataBase.GetCount(WorkStatus.Successful));
            }
        }

        [Fact]
        public void SendMailMarksAnAddressFailedWithTheErrorWhenNoServerAnswers()
        {
            // No sink is started, so nothing listens on the port. Each connection is refused and
            // both rows end Failed with that error.
            EmailDataBase dataBase = ImportTwo();

            Assert.Contains("共2个发送失败。", TestHelpers.Run(new SendMailCommand(), "\n"));

            Assert.All(dataBase.QueryWorkItems(WorkStatus.Failed), item => Assert.Contains("refused", item.LastMessage));
            Assert.Equal(2, dataBase.GetCount(WorkStatus.Failed));
        }

        [Fact]
        public void TestMailGoesToTheTypedAddressWithAnImportedAddresssValues()
        {
            EmailDataBase dataBase = ImportTwo();
            using (var smtp = new SmtpSink())
            {
                TestHelpers.Run(new SendSampleMailCommand(), "tester@example.com\n\n");

                Assert.Equal("tester@example.com", smtp.Mails.Single().Item1);
                Assert.Matches("(Alice|Bob)，您好", smtp.Mails.Single().Item2);
                // A test mail leaves the imported rows unsent.
                Assert.Equal(2, dataBase.GetCount(WorkStatus.None));
            }
        }

        [Fact]
        public void TestMailAsksForAnImportFirstWhenNothingIsImported()
        {
            // The database is left empty, so there is no imported address to take values from.
            TestHelpers.NewDataBase();

            Assert.Contains("请先导入", TestHelpers.Run(new SendSampleMailCommand(), "\n"));
        }
    }
}
