/*
 * Contract for sending one mail message asynchronously.
 */
using System.Net.Mail;
using System.Threading.Tasks;

namespace Core.Services.Mail
{
    public interface IMailService
    {
        Task SendAsync(MailMessage mailMessage);
    }
}
