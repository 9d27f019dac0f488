namespace IdentityServer.Services.Email
{
    using System.Threading.Tasks;
    using IdentityServer.Models.Email;
    using MiniRazor;

    public class SendTemplatedEmailService
    {
        protected readonly IdentityServerConfig config;

        public async Task SendTemplatedEmailAsync<T, TM>(TM model)
            where T : TemplateBase<TM>, new()
            where TM : EmailTranslationsModel
        {
            var generator = new TemplatedEmailGenerator<T, TM>();

            // Fills the three footer URLs from ValnotorClientUrl and the model's language. A
            // missing or relative URL makes the Uri constructor throw.
            model.LegalInfoUrl = generator.GetLegalInfoUrl(new System.Uri(this.config.ValnotorClientUrl), model.LocalizationLangCode);
            model.DataPolicyUrl = generator.GetDataProtectionPolicyUrl(new System.Uri(this.config.ValnotorClientUrl), model.LocalizationLangCode);
            model.ImprintUrl = generator.GetImprintUrl(new System.Uri(this.config.ValnotorClientUrl), model.LocalizationLangCode);

            // The rendered body is not used.
            await generator.RenderEmailAsync(model);
        }
    }
}
