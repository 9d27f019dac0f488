#pragma warning disable 1591

namespace IdentityServer.Templates.Email
{
    using System;
    using System.Threading.Tasks;
    using MiniRazor;
    
    internal class Footer : TemplateBase<IdentityServer.Models.Email.FooterDocumentsLinksModel>
    {
        
        #line hidden
        /// <summary>
        /// Writes straight into the caller's writer; a new Footer is created per call, so Output
        /// and Model are never shared between renders.
        /// </summary>
        public static async Task RenderAsync(System.IO.TextWriter output, IdentityServer.Models.Email.FooterDocumentsLinksModel model) {
            Footer _ = new Footer {
                Output = output,
                Model = model,
            };
            
            await _.ExecuteAsync().ConfigureAwait(false);
        }
        
        /// <summary>
        /// Buffers the output in a StringWriter and returns it as one string, the form
        /// RenderSignatureAsync consumes.
        /// </summary>
        public static async Task<string> RenderAsync(IdentityServer.Models.Email.FooterDocumentsLinksModel model) {
            using (var output = new System.IO.StringWriter()) {
                await RenderAsync(output, model).ConfigureAwait(false);
                return output.ToString();
            }
        }
        
        /// <summary>
        /// Output is strictly sequential: each WriteLiteral, Write and attribute call appends at
        /// the writer's current end, so moving a call moves that fragment in the HTML.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n<table align=\"center\" style=\"width: 100%;margin:auto;font-family:Arial Regular;font-" +
                    "size:14px;background-color:#202422;color:#ffffff;padding-left:10%;padding-right" +
                    ":10%;line-height: 24px;\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">\r\n    <tr id=\"t" +
                    "ext-row\">\r\n        <td colspan=\"2\" id=\"text-cell\" height=\"42\" style=\"height:42px" +
                    "\"></td>\r\n    </tr>\r\n\r\n    <tr>\r\n        <td style=\"width:65px !important;vertic" +
                    "al-align:top;padding-top:8px;text-align:center\">\r\n");
            
            #line 11 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
             // Plain concatenation, so BaseUrl must end with a slash; the generator supplies
             // Uri.AbsoluteUri, which for a host-only address always ends in one.
             string url = Model.BaseUrl + "assets/images/logos/valnotor_icon_logo_negative.png";

#line default
#line hidden
            WriteLiteral("            <img");
            // The three attribute calls write src with one value part, the url built above,
            // between its quotes.
            BeginWriteAttribute("src", " src=\"", 687, "\"", 697
            , 1);
            WriteAttributeValue("", 693, 
            #nullable restore
#line 12 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
                        url

#line default
#line hidden
            #nullable disable
            , 693, 4, false);
            EndWriteAttribute();
            WriteLiteral(" style=\"width: 45px !important;\" />\r\n        </td>\r\n        <td style=\"vertica" +
                    "l-align:top;padding-left:10px\">\r\n            <span style=\"font-family:Arial Regu" +
                    "lar;font-weight:600;\">");
            
            #line 15 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
                                            // Labels are looked up by exact key in the dictionary
                                            // the generator attached to the model.
                                            Write(Model.Translations.Get("Email.Question"));

#line default
#line hidden
            #nullable disable
            WriteLiteral("</span>\r\n            <br />\r\n");
            
            #line 17 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
             // Held for the contact link below, where it becomes the anchor text.
             string contactForm = Model.Translations.Get("Email.ContactForm");

#line default
#line hidden
            WriteLiteral("            ");
            
            #line 18 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
       // The ContactUs translation is a sentence with placeholders: {ContactForm} becomes an
       // anchor to BaseUrl plus contact with the text above, and {Email} becomes a mailto anchor.
       // For a translation like Write to us via {ContactForm} or {Email}, both become links, while
       // a placeholder absent from the text is simply left out. Raw writes the result as markup,
       // so the translated text itself is emitted unescaped too.
       Write(Raw(Model.Translations.Get("Email.ContactUs")
                 .Replace("{ContactForm}", "<a style=\"color: #ffffff;font-family:Arial Regular;text-decoration:underline;text-transform:none\" href=\"" + Model.BaseUrl + "contact\" target=\"_blank\">" + contactForm + "</a>")
                 .Replace("{Email}", "<a style=\"color: #ffffff;font-family:Arial Regular;text-decoration:none;text-transform:none\" href=\" mailto:support@valnotor.ch \" target=\"_blank\">support@valnotor.ch</a>")));

#line default
#line hidden
            #nullable disable
            WriteLiteral("\r\n        </td>\r\n    <tr>\r\n\r\n    <tr id=\"text-row\" style=\"border-collapse:" +
                    " collapse;\">\r\n        <td colspan=\"2\" style=\"padding:40px 0 20px 0\"><hr style" +
                    "=\"border-color: #9B9B9B;\"></td>\r\n    </tr>\r\n\r\n    <tr>\r\n        <td colspan=\"" +
                    "2\" style=\"text-align:center;font-size:12px;color: #9B9B9B;\">\r\n            &co" +
                    "py; ");
            
            #line 27 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
           // The year is the current UTC year at the time the generator built the model.
           Write(Model.Year);

#line default
#line hidden
            #nullable disable
            WriteLiteral(" ");
            
            #line 27 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
                            // The brand name is fixed in code, unlike the surrounding labels,
                            // which vary by translation.
                            Write("Valnotor");

#line default
#line hidden
            #nullable disable
            WriteLiteral(" – ");
            
            #line 27 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
                                                               Write(Model.Translations.Get("Email.PoweredBy"));

#line default
#line hidden
            #nullable disable
            WriteLiteral("\r\n        </td>\r\n    </tr>\r\n\r\n    <tr>\r\n        <td colspan=\"2\" style=\"text-al" +
                    "ign:center;font-size:12px\">\r\n            <a style=\"color: #9B9B9B;font-family:A" +
                    "rial Regular;text-decoration:none;text-transform:none\"");
            // The imprint href is Model.Impressum, an absolute URL ending in the culture query
            // string from GetImprintUrl.
            BeginWriteAttribute("href", " href=\"", 2132, "\"", 2155
            , 1);
            WriteAttributeValue("", 2139, 
            #nullable restore
#line 31 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
                                                                                                                                                          Model.Impressum

#line default
#line hidden
            #nullable disable
            , 2139, 16, false);
            EndWriteAttribute();
            WriteLiteral(" target=\"_blank\">\r\n                ");
            
            #line 32 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
           Write(Model.Translations.Get("Email.Impressum"));

#line default
#line hidden
            #nullable disable
            WriteLiteral("\r\n            </a>\r\n            <label style=\"padding-left:4px;padding-rig" +
                    "ht:4px;color: #9B9B9B;\">|</label>\r\n            <a style=\"color: #9B9B9B;font-fa" +
                    "mily:Arial Regular;text-decoration:none;text-transform:none\"");
            // Same pattern for the legal information link, separated from its neighbours by grey
            // pipe labels.
            BeginWriteAttribute("href", " href=\"", 2446, "\"", 2478
            , 1);
            WriteAttributeValue("", 2453, 
            #nullable restore
#line 35 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
                                                                                                                                                          Model.RechtlicheHinweise

#line default
#line hidden
            #nullable disable
            , 2453, 25, false);
            EndWriteAttribute();
            WriteLiteral(" target=\"_blank\">\r\n                ");
            
            #line 36 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
           // Looked up by this exact key spelling, which the translation dictionary must contain.
           Write(Model.Translations.Get("Email.LegalHinewise"));

#line default
#line hidden
            #nullable disable
            WriteLiteral("\r\n            </a>\r\n            <label style=\"padding-left:4px;padding-rig" +
                    "ht:4px;color: #9B9B9B;\">|</label>\r\n            <a style=\"color: #9B9B9B;font-fa" +
                    "mily:Arial Regular;text-decoration:none;text-transform:none\"");
            // The last link points at the data protection policy URL built by
            // GetDataProtectionPolicyUrl.
            BeginWriteAttribute("href", " href=\"", 2773, "\"", 2798
            , 1);
            WriteAttributeValue("", 2780, 
            #nullable restore
#line 39 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
                                                                                                                                                           Model.Datenschutz

#line default
#line hidden
            #nullable disable
            , 2780, 18, false);
            EndWriteAttribute();
            WriteLiteral(" target=\"_blank\">\r\n                ");
            
            #line 40 "C:\Projects\RailConnector\IdentityServer\Templates\Email\Footer.cshtml"
           Write(Model.Translations.Get("Email.Datenschutz"));

#line default
#line hidden
            #nullable disable
            // Closes the footer with a fixed-height spacer row and the table end.
            WriteLiteral("\r\n            </a>\r\n        </td>\r\n    </tr>\r\n\r\n    <tr id=\"text-row\">" +
                    "\r\n        <td colspan=\"2\" id=\"text-cell\" height=\"32\" style=\"height:32px\"></t" +
                    "d>\r\n    </tr>\r\n</table>\r\n\r\n\r\n\r\n\r\n\r\n");
        }
    }
}
