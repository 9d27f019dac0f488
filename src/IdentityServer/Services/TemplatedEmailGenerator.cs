/*
 * Turns a Razor template class and its model into a complete HTML email string. RenderEmailAsync
 * attaches the translation dictionary to the model and renders the body template T. It then
 * renders the shared Footer with document links built from the configured API and client URLs,
 * joins the two with a newline, and wraps the result in _Layout. The culture captured at
 * construction supplies the culture query value on every footer link, and MfaDeviceLoginEmail
 * fixes T to the MfaDeviceLogin template.
 */
namespace IdentityServer.Services
{
    using IdentityServer.Models.Email;
    using MiniRazor;
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    internal class MfaDeviceLoginEmail : TemplatedEmailGenerator<Templates.Email.MfaDeviceLogin, MfaDeviceMailModel>
    {
        public MfaDeviceLoginEmail(TranslationDictionary translationDictionary, IdentityServerConfig config)
            : base(translationDictionary, config)
        {
        }
    }

    public class TemplatedEmailGenerator<T, TM>
        where T : TemplateBase<TM>, new()
        where TM : EmailTranslationsModel
    {
        /// <summary>
        /// These relative paths are resolved against apiUri by GetUrl; they carry no leading slash,
        /// so a base path ending in a slash keeps its last segment.
        /// </summary>
        private static readonly string imprintUrl = "regulation/DownloadImprint";
        private static readonly string legalInfoUrl = "regulation/DownloadLegalInfo";
        private static readonly string dataProtectionPolicyUrl = "regulation/DownloadDataProtectionPolicy";

        private readonly TranslationDictionary translationDictionary;
        private readonly string language;
        private readonly Uri apiUri;
        private readonly Uri clientAppUri;

        public TemplatedEmailGenerator(TranslationDictionary translationDictionary, IdentityServerConfig config)
        {
            this.translationDictionary = translationDictionary;

            // Both configured URLs must be absolute, since the Uri constructor rejects relative
            // strings.
            this.apiUri = new Uri(config?.ValnotorApiUrl);
            this.clientAppUri = new Uri(config?.ValnotorClientUrl);
            // The culture is read once, from the thread that constructs the generator, and reused
            // for every email it renders.
            this.language = Thread.CurrentThread.CurrentCulture.Name;
        }

        protected async Task<string> RenderSignatureAsync()
        {
            var model = this.PrepareFooterDocumentLinks(this.language);
            model.Translations = this.translationDictionary;

            return await Templates.Email.Footer.RenderAsync(model);
        }

        public async Task<string> RenderEmailAsync(TM model)
        {
            model.Translations = this.translationDictionary;
            // Order matters: body first, footer second, and only then the layout, whose Body
            // receives both already rendered.
            var emailBody = await this.RenderAsync<T, TM>(model);

            var signatureBody = await this.RenderSignatureAsync();

            var layoutModel = new Models.Email.LayoutModel()
            {
                Body = emailBody + Environment.NewLine + signatureBody,
            };

            return await this.RenderAsync<Templates.Email._Layout, Models.Email.LayoutModel>(layoutModel);
        }

        /// <summary>
        /// Each render creates a fresh template instance bound to the given writer and model, so
        /// template instances are never shared between renders.
        /// </summary>
        private async Task RenderAsync<T0, T1>(TextWriter output, T1 model) where T0 : TemplateBase<T1>, new()
            where T1 : EmailTranslationsModel
        {
            var razorPage = new T0
            {
                Output = output,
                Model = model,
            };

            await razorPage.ExecuteAsync().ConfigureAwait(false);
        }

        private async Task<string> RenderAsync<T0, M>(M model) where T0 : TemplateBase<M>, new()
            where M : EmailTranslationsModel
        {
            using (var output = new StringWriter())
            {
                await this.RenderAsync<T0, M>(output, model).ConfigureAwait(false);
                return output.ToString();
            }
        }

        private FooterDocumentsLinksModel PrepareFooterDocumentLinks(string language)
        {
            return new FooterDocumentsLinksModel
            {
                Year = DateTime.UtcNow.Year,
                BaseUrl = clientAppUri.AbsoluteUri,
                Impressum = this.GetImprintUrl(apiUri, language),
                RechtlicheHinweise = this.GetLegalInfoUrl(apiUri, language),
                Datenschutz = this.GetDataProtectionPolicyUrl(apiUri, language),
            };
        }

        private string GetUrl(Uri apiUri, string relativeUrl, string languageCode)
        {
            // Appends the culture as a query string and resolves it against the base: with a base
            // path ending in /v1/ the link keeps v1, but with one ending in /v1 that last segment
            // is replaced.
            return new Uri(apiUri, $"{relativeUrl}?culture={languageCode}").AbsoluteUri;
        }

        public string GetImprintUrl(Uri apiUri, string languageCode)
        {
            return this.GetUrl(apiUri, imprintUrl, languageCode);
        }

        public string GetLegalInfoUrl(Uri apiUri, string languageCode)
        {
            return this.GetUrl(apiUri, legalInfoUrl, languageCode);
        }

        public string GetDataProtectionPolicyUrl(Uri apiUri, string languageCode)
        {
            return this.GetUrl(apiUri, dataProtectionPolicyUrl, languageCode);
        }
    }
}
