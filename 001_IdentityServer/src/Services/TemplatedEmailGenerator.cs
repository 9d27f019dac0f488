namespace IdentityServer.Services
{
    using System;
    using System.Threading.Tasks;
    using IdentityServer.Models.Email;
    using IdentityServer.Templates.Email;
    using MiniRazor;

    public partial class TemplatedEmailGenerator<T, TM>
        where T : TemplateBase<TM>, new()
        where TM : EmailTranslationsModel
    {
        /// <summary>
        /// Renders the footer template with an empty footer model.
        /// </summary>
        protected async Task<string> RenderSignatureAsync() => await Footer.RenderAsync(new FooterDocumentsLinksModel());

        /// <summary>
        /// Render a string via template and model.
        /// </summary>
        /// <param name="model">Mode being passed to the template.</param>
        public async Task<string> RenderEmailAsync(TM model)
        {
            // The signature HTML becomes layout input as it is.
            var additionalText = await RenderSignatureAsync();
            var footerModel = new FooterDocumentsLinksModel(
                model.LegalInfoUrl,
                model.DataPolicyUrl,
                model.ImprintUrl);

            // The body is rendered with the caller's model, which must already carry the legal
            // URLs.
            var body = await Template.RenderAsync(model);

            var layoutModel = new LayoutModel(
                body,
                additionalText,
                footerModel);

            return await _Layout.RenderAsync(layoutModel);
        }

        public string GetImprintUrl(Uri apiUri, string languageCode) =>
            apiUri + $"{languageCode}/public/imprint";

        public string GetLegalInfoUrl(Uri apiUri, string languageCode) =>
            apiUri + $"{languageCode}/public/legalInformation";

        public string GetDataProtectionPolicyUrl(Uri apiUri, string languageCode) =>
            apiUri + $"{languageCode}/public/dataProtectionPolicy";
    }
}
