/*
 * Writes the body of the email sent after an MFA device login: a logo header, a greeting, a
 * notice, a list describing the request, a prompt, a button to account management and a sign-off.
 * Visible text comes from the translation dictionary on the model, while the request details come
 * from Model.RequestInfo and are written as values next to their labels. MfaDeviceLoginEmail
 * renders it through TemplatedEmailGenerator, which places the Footer after it and wraps both in
 * _Layout. On its own it is only an HTML fragment with no html or body element.
 */
#pragma warning disable 1591

namespace IdentityServer.Templates.Email
{
    using System;
    using System.Threading.Tasks;
    using MiniRazor;
    
    /// <summary>
    /// Bound to MfaDeviceMailModel, which as an EmailTranslationsModel carries Translations
    /// alongside BaseUrl, RequestInfo and ManageAccountLink.
    /// </summary>
    internal class MfaDeviceLogin : TemplateBase<IdentityServer.Models.Email.MfaDeviceMailModel>
    {
        
        #line hidden
        /// <summary>
        /// The generator builds this template through its own generic RenderAsync, which does the
        /// same binding of writer and model; these statics render it without a generator, so
        /// Translations must already be set.
        /// </summary>
        public static async Task RenderAsync(System.IO.TextWriter output, IdentityServer.Models.Email.MfaDeviceMailModel model) {
            MfaDeviceLogin _ = new MfaDeviceLogin {
                Output = output,
                Model = model,
            };
            
            await _.ExecuteAsync().ConfigureAwait(false);
        }
        
        /// <summary>
        /// Buffers into a StringWriter and returns the complete fragment as a string.
        /// </summary>
        public static async Task<string> RenderAsync(IdentityServer.Models.Email.MfaDeviceMailModel model) {
            using (var output = new System.IO.StringWriter()) {
                await RenderAsync(output, model).ConfigureAwait(false);
                return output.ToString();
            }
        }
        
        /// <summary>
        /// Two tables are written in sequence, a centred logo header and an 80% wide content table,
        /// followed by a spacer table.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n<table align=\"center\" style=\"width: 100%;margin:auto;text-align:center;borde" +
                    "r-radius:3px\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">\r\n    <tr id=\"text-ro" +
                    "w\">\r\n        <td id=\"text-cell\" style=\"padding-top:40px;padding-bottom:15px;back" +
                    "ground-color: whitesmoke;\">\r\n            <p class=\"font\">\r\n");
            
            #line 10 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                 // Uses the full logo rather than the footer's icon, joined to BaseUrl by
                 // concatenation, so BaseUrl needs its trailing slash.
                 string url = Model.BaseUrl + "assets/images/logos/valnotor_logo.png";

#line default
#line hidden
            WriteLiteral("                <img");
            // src receives the url built above as its single value part.
            BeginWriteAttribute("src", " src=\"", 526, "\"", 536
            , 1);
            WriteAttributeValue("", 532, 
            #nullable restore
#line 11 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                            url

#line default
#line hidden
            #nullable disable
            , 532, 4, false);
            EndWriteAttribute();
            // Closes the logo header and opens the content table, whose paragraphs are
            // left-aligned despite the table's centred alignment.
            WriteLiteral(" style=\"width: 150px; height: 50px\" />\r\n            </p>\r\n        </td>\r\n    </" +
                    "tr>\r\n</table>\r\n\r\n<table align=\"center\" style=\"width: 80%;margin:auto;margin-top" +
                    ":40px;text-align:center;border-radius:3px;line-height:24px;\" border=\"0\" cellpadd" +
                    "ing=\"0\" cellspacing=\"0\">\r\n    <tr id=\"text-row\">\r\n        <td id=\"text-cell\" st" +
                    "yle=\"padding-top:20px;\">\r\n            <p class=\"font\" style=\"font-family: Arial " +
                    "Regular; font-size: 14px; color: #565656; text-align: left\">\r\n                " +
                    "");
            
            #line 19 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
           // The greeting and the login notice are separate paragraphs with identical inline
           // styling.
           Write(Model.Translations.Get("Email.Greetings"));

#line default
#line hidden
            WriteLiteral("\r\n            </p>\r\n            <p class=\"font\" style=\"font-family: Arial R" +
                    "egular; font-size: 14px; color: #565656; text-align: left\">\r\n                " +
                    "");
            
            #line 22 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
           Write(Model.Translations.Get("Email.MfaLoginOccurred"));

#line default
#line hidden
            WriteLiteral("\r\n            </p>\r\n            <p class=\"font\" style=\"font-family: Arial R" +
                    "egular; font-size: 14px; color: #565656; text-align: left\">\r\n                " +
                    "<ul style=\"font-family:Arial Regular;font-size:14px;color:#6E6F70;text-align:lef" +
                    "t\">\r\n                    <li>");
            
            #line 26 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                   // The first list item pairs two labels with two values in the same order,
                   // written as label / label: value / value, so IP address and approximate
                   // location share one line.
                   Write(Model.Translations.Get("Email.Mfa.IpAddress"));

#line default
#line hidden
            WriteLiteral(" / ");
            
            #line 26 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                                                                    Write(Model.Translations.Get("Email.Mfa.ApproximateLocation"));

#line default
#line hidden
            WriteLiteral(": ");
            
            #line 26 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                                                                                                                         // RequestInfo must be non-null here; its IP address
                                                                                                                         // and location are written with Write, not Raw,
                                                                                                                         // unlike the footer's contact sentence.
                                                                                                                         Write(Model.RequestInfo.IPAddress);

#line default
#line hidden
            WriteLiteral(" / ");
            
            #line 26 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                                                                                                                                           Write(Model.RequestInfo.ApproximateLocation);

#line default
#line hidden
            WriteLiteral("</li>\r\n                    <li>");
            
            #line 27 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                   // The operating system, browser and language items follow the single-label
                   // pattern: translated label, colon, value.
                   Write(Model.Translations.Get("Email.Mfa.Os"));

#line default
#line hidden
            WriteLiteral(": ");
            
            #line 27 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                                                          Write(Model.RequestInfo.OS);

#line default
#line hidden
            WriteLiteral("</li>\r\n                    <li>");
            
            #line 28 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                   Write(Model.Translations.Get("Email.Mfa.Browser"));

#line default
#line hidden
            WriteLiteral(": ");
            
            #line 28 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                                                                Write(Model.RequestInfo.Browser);

#line default
#line hidden
            WriteLiteral("</li>\r\n                    <li>");
            
            #line 29 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                   // Language here is the one recorded in RequestInfo, not the culture the
                   // generator used for the footer links.
                   Write(Model.Translations.Get("Email.Mfa.Language"));

#line default
#line hidden
            WriteLiteral(": ");
            
            #line 29 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                                                                Write(Model.RequestInfo.Language);

#line default
#line hidden
            WriteLiteral("</li>\r\n                </ul>\r\n            </p>\r\n            <p style=\"fon" +
                    "t-family:Arial Regular;font-size:14px;color:#6E6F70;text-align:left\">");
            
            #line 32 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                                                                                    // The prompt text precedes the call-to-action button
                                                                                    // in its own row.
                                                                                    Write(Model.Translations.Get("Email.MfaLoginGoToValnotor"));

#line default
#line hidden
            WriteLiteral("</p>\r\n        </td>\r\n    </tr>\r\n\r\n    <tr id=\"info-view-link\">\r\n        <" +
                    "td style=\"padding-top:30px;padding-bottom:30px;\">\r\n            <a");
            // The button href is ManageAccountLink as given on the model; unlike the logo, it is
            // not combined with BaseUrl here, so the model must hold a complete URL.
            BeginWriteAttribute("href", " href=\"", 2325, "\"", 2356
            , 1);
            WriteAttributeValue("", 2332, 
            #nullable restore
#line 36 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
                                                   Model.ManageAccountLink

#line default
#line hidden
            #nullable disable
            , 2332, 24, false);
            EndWriteAttribute();
            // All button styling is inline: the coloured borders on every side enlarge the
            // clickable area around the padded text.
            WriteLiteral(" style=\"width: 30% !important; text-align: center; display: inline-block; bac" +
                    "kground: #6968FF; color: #ffffff; font-family: Arial Regular; font-size: 15px !" +
                    "important; text-decoration: none; text-transform: none; padding: 3px 26px 3px 2" +
                    "6px !important; border-radius: 3px; border-top: #6968FF 5px solid; border-bottom" +
                    ": #6968FF 5px solid; border-left: #6968FF 15px solid; border-right: #6968FF 15px" +
                    " solid\" target=\"_blank\">\r\n                ");
            
            #line 38 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
           // The button label comes from the GoToAccount key.
           Write(Model.Translations.Get("Email.GoToAccount"));

#line default
#line hidden
            WriteLiteral("\r\n            </a>\r\n        </td>\r\n    </tr>\r\n\r\n    <tr id=\"text-row\">\r\n" +
                    "        <td id=\"text-cell\" style=\"padding-top:20px;\">\r\n            <p class=\"fo" +
                    "nt\" style=\"font-family: Arial Regular; font-size: 14px; color: #565656; text-al" +
                    "ign: left\">\r\n                ");
            
            #line 44 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
           // The sign-off is two translated lines split by a line break.
           Write(Model.Translations.Get("Email.BestRegards"));

#line default
#line hidden
            WriteLiteral("\r\n                <br />\r\n                ");
            
            #line 46 "C:\Projects\RailConnector\IdentityServer\Templates\Email\MfaDeviceLogin.cshtml"
           Write(Model.Translations.Get("Email.ValnotorTeam"));

#line default
#line hidden
            // Ends the content table and adds a separate table holding only a 72 pixel spacer cell
            // before the footer.
            WriteLiteral("\r\n            </p>\r\n        </td>\r\n    </tr>\r\n</table>\r\n\r\n<table>\r\n    <" +
                    "tr id=\"text-row\">\r\n        <td id=\"text-cell\" height=\"72\" style=\"height:72px\"><" +
                    "/td>\r\n    </tr>\r\n</table>\r\n");
        }
    }
}
