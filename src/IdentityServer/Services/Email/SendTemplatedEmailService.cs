/*
 * Renders a templated HTML email and sends it: a TemplatedEmailGenerator built from the injected
 * translations and config turns the model into a body string, which is wrapped in a MailMessage
 * with the model's subject and handed to the mail service.
 */
namespace IdentityServer.Services.Email
{
    using System;
    using System.Net.Mail;
    using System.Threading.Tasks;
    using Core.Services.Mail;
    using Microsoft.Extensions.Configuration;
    using Models.Email;
    using MiniRazor;

    public class SendTemplatedEmailService
    {
        protected readonly IdentityServerConfig config;

        private readonly TranslationDictionary translations;
        private readonly IMailService mailService;

        public SendTemplatedEmailService(
            IdentityServerConfig config,
            TranslationDictionary translations,
            IMailService mailService)
        {
            this.config = config;
            this.translations = translations;
            this.mailService = mailService;
        }

        /// <summary>
        /// T is the Razor template that renders TM. The model supplies the subject and the
        /// receivers, and through its base type the translated texts.
        /// </summary>
        public async Task SendTemplatedEmailAsync<T, TM>(TM model)
            where T : TemplateBase<TM>, new()
            where TM : EmailTranslationsModel
        {
            string body = await new TemplatedEmailGenerator<T, TM>(translations, this.config).RenderEmailAsync(model);

            var mailMessage = new MailMessage
            {
                Subject = model.Subject,
                Body = body,
                IsBodyHtml = true,
            };

            // All receivers are joined into one comma-separated string, which
            // MailAddressCollection.Add splits back into separate addresses.
            mailMessage.To.Add(string.Join(',',model.Receivers));

            await this.mailService.SendAsync(mailMessage);
        }
    }
}
