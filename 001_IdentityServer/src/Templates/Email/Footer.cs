/*
 * Template that writes the email footer: a signature paragraph, a general-information title, and
 * three links for the privacy policy, legal information and imprint. Each link is built from a URL
 * field and a caption field on FooterDocumentsLinksModel. Callers use the string overload of
 * RenderAsync, which renders into a StringWriter and returns its text.
 */
using IdentityServer.Models.Email;
using MiniRazor;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IdentityServer.Templates.Email
{
    #pragma warning disable
    /// <summary>
    /// Instances are created only in the static RenderAsync method, which sets Output and Model
    /// before calling ExecuteAsync.
    /// </summary>
    internal class Footer : TemplateBase<FooterDocumentsLinksModel>
    {
        /// <summary>
        /// Render template to output stream.
        /// </summary>
        /// <param name="output">Output stream to render to.</param>
        /// <param name="model">Model instance used for rendering.</param>
        public static async Task RenderAsync(TextWriter output, FooterDocumentsLinksModel model)
        {
            var instance = new Footer { Output = output, Model = model };
            await instance.ExecuteAsync();
        }

        /// <summary>
        /// Render template to string.
        /// </summary>
        /// <param name="model">Model instance used for rendering.</param>
        public static async Task<string> RenderAsync(FooterDocumentsLinksModel model)
        {
            // The writer collects all of the output, and its text is read only after rendering has
            // finished.
            using (var writer = new StringWriter())
            {
                await RenderAsync(writer, model);
                return writer.ToString();
            }
        }

        /// <inheritdoc />
        public override async Task ExecuteAsync()
        {
            Write(@"
    <div id=""email-footer-signature"">
        <p>");

            // The signature text goes first, inside its own paragraph.
            Write(@Model.AdditionalText);

            Write(@"</p>
    </div>
    <div id=""email-footer"">
        <p id=""email-footer-title"">");

            Write(@Model.GeneralInfoText);

            Write(@"</p>
        <ul id=""email-footer-links"">
            <li><a target=""_blank"" href=""");

            // Each URL field fills a double-quoted href attribute. The caption written after it
            // becomes the link text, and the links appear in the order privacy policy, legal
            // information, imprint.
            Write(@Model.PrivacyPolicyLink);

            Write(@""">");

            Write(@Model.PrivacyPolicy);

            Write(@"</a></li>
            <li><a target=""_blank"" href=""");

            Write(@Model.LegalLink);

            Write(@""">");

            Write(@Model.LegalInformation);

            Write(@"</a></li>
            <li><a target=""_blank"" href=""");

            Write(@Model.ImprintLink);

            Write(@""">");

            Write(@Model.Imprint);

            Write(@"</a></li>
        </ul>
    </div>
");
        }
    }
    #pragma warning restore
}
