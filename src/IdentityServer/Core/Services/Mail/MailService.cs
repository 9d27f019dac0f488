/*
 * Delivers one message per call through a new SMTP client built from SmtpConfig. Credentials are
 * added only when a user name is configured.
 */
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Core.Services.Mail
{
    /// <summary>
    /// Sends mail through the SMTP server of the "SmtpConfig" section, from its From address.
    /// </summary>
    public class MailService : IMailService
    {
        private readonly SmtpConfig config;

        public MailService(SmtpConfig config)
        {
            this.config = config;
        }

        public async Task SendAsync(MailMessage mailMessage)
        {
            // Only fills in the sender when the caller left From null, so a sender set by the
            // caller is kept.
            mailMessage.From ??= new MailAddress(config.From);

            // The client is disposed when the method ends, so no connection is reused between
            // sends.
            using var client = new SmtpClient(config.Host, config.Port) { EnableSsl = config.EnableSsl };
            if (!string.IsNullOrEmpty(config.UserName))
            {
                client.Credentials = new NetworkCredential(config.UserName, config.Password);
            }

            await client.SendMailAsync(mailMessage);
        }
    }
}
