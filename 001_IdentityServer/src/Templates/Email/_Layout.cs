/*
 * Template for the full email page. It writes an HTML head with inline styles, a centered logo
 * taken from GarmevikLogoUrl, a coloured top bar, the content area filled by BodyAsync, and the
 * footer markup. TemplatedEmailGenerator.RenderEmailAsync renders this layout last, with a
 * LayoutModel built from the rendered body, the signature text and the footer links. The static
 * RenderAsync overloads follow the same create-then-execute pattern as the other email templates.
 */
using IdentityServer.Models.Email;
using MiniRazor;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IdentityServer.Templates.Email
{
    #pragma warning disable
    internal partial class _Layout : TemplateBase<LayoutModel>
    {
        /// <summary>
        /// Render template to output stream.
        /// </summary>
        /// <param name="output">Output stream to render to.</param>
        /// <param name="model">Model instance used for rendering.</param>
        public static async Task RenderAsync(TextWriter output, LayoutModel model)
        {
            // Output and Model are set before ExecuteAsync, because every Write uses them.
            var instance = new _Layout { Output = output, Model = model };
            await instance.ExecuteAsync();
        }

        /// <summary>
        /// Render template to string.
        /// </summary>
        /// <param name="model">Model instance used for rendering.</param>
        public static async Task<string> RenderAsync(LayoutModel model)
        {
            // Returns the writer's text only after the whole page has been written.
            using (var writer = new StringWriter())
            {
                await RenderAsync(writer, model);
                return writer.ToString();
            }
        }

        /// <inheritdoc />
        public override async Task ExecuteAsync()
        {
            // The styles are inline in the head. The media rule makes the container full width on
            // screens up to 480px wide, and otherwise it is 600px.
            Write(@"
<html>
<head>
    <title>GarmevikFirst</title>
    <style type=""text/css"">
        body { font-family: sans-serif; font-size: 16px;}
        #email-container { width: 600px !important; padding: 20px 20px 16px 20px !important; }
        @media screen and (max-width: 480px) { #email-container { width: 100% !important; }}
        #email-footer-signature p { margin-bottom: 0px !important; }
        #email-footer { border: 1px solid #e8e8e8; border-right: none !important; border-left: none !important;
            padding: 20px 20px 10px 20px !important; margin: 32px -20px 8px -20px }
        #email-footer-title { font-size: 13px !important; color: #4b4b4b !important; display: inline-block !important; }
        #email-footer-links { padding: 0px !important; list-style-type: none !important; padding-bottom: 10px !important;
            float: right !important; display: block !important; margin: 0 !important; }
        #email-footer-links li { color: #4b4b4b !important; font-size: 13px !important; list-style-type: none !important;
            text-align: right !important; display: inline-block !important; margin: 0px 20px !important; }
        #email-footer-links li a { color: #ce0d0a !important; }
    </style>
</head>
<body>
    <div id=""email-container"">
        <div id=""header"">
            <div style=""text-align: center"">
                <img style=""max-width: 300px; max-height: 68.4px"" src=""");

            // The logo URL fills the img element's src attribute.
            Write(@Model.GarmevikLogoUrl);

            Write(@""" alt=""GarmevikFirst logo"" />
            </div>
        </div>
        <div id=""body"">
            <div style=""background-color: #ce0d0a; width: 100% !important; height: 20px !important;  border-top-left-radius:5px;border-top-right-radius:5px;"">
</div>
            <div id=""body-content"" style=""color: #585858; padding-top: 20px; background-color: white; padding-left: 30px; padding-right: 30px;"">
                ");

           // Content written by BodyAsync lands inside the body-content block.
           await BodyAsync();

            Write(@"
            </div>
        </div>
        ");

            // Html.Raw marks FooterHtml as ready-made markup, so its tags are written as HTML
            // rather than encoded as text.
            Write(@Html.Raw(@Model.FooterHtml));

            Write(@"
    </div>
</body>
</html>
");
        }
    }
    #pragma warning restore
}
