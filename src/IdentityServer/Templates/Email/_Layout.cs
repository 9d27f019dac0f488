/*
 * Wraps the already rendered email body and footer in a complete HTML document with a UTF-8
 * content-type meta tag, one style rule and an inline-styled body element. TemplatedEmailGenerator
 * calls it last, passing a LayoutModel whose Body is the two fragments joined by a newline.
 */
#pragma warning disable 1591

namespace IdentityServer.Templates.Email
{
    using System;
    using System.Threading.Tasks;
    using MiniRazor;
    
    internal class _Layout : TemplateBase<IdentityServer.Models.Email.LayoutModel>
    {
        
        #line hidden
        public static async Task RenderAsync(System.IO.TextWriter output, IdentityServer.Models.Email.LayoutModel model) {
            _Layout _ = new _Layout {
                Output = output,
                Model = model,
            };
            
            await _.ExecuteAsync().ConfigureAwait(false);
        }
        
        public static async Task<string> RenderAsync(IdentityServer.Models.Email.LayoutModel model) {
            using (var output = new System.IO.StringWriter()) {
                await RenderAsync(output, model).ConfigureAwait(false);
                return output.ToString();
            }
        }
        
        public override async Task ExecuteAsync()
        {
            // The only stylesheet rule gives anchors a pointer cursor; everything else in the
            // email relies on inline styles.
            WriteLiteral("\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n<head>\r\n    <meta http-equiv" +
                    "=\"Content-Type\" content=\"text/html; charset=UTF-8\" />\r\n    <style type=\"text/c" +
                    "ss\">\r\n        a {\r\n            cursor: pointer;\r\n        }\r\n    </style>" +
                    "\r\n</head>\r\n\r\n<body class=\"general ltr\" style=\"box-sizing: border-box; word-wra" +
                    "p: break-word; vertical-align: top; border-collapse: collapse !important; -moz-b" +
                    "ox-sizing: border-box; -webkit-text-size-adjust: none; -webkit-box-sizing: border" +
                    "-box;margin:0px;\">\r\n    ");
            
            #line 16 "C:\Projects\RailConnector\IdentityServer\Templates\Email\_Layout.cshtml"
// Raw keeps the fragments' markup intact instead of escaping it a second time; since they are
// already rendered, whatever they contain passes through unchanged.
Write(Raw(Model.Body));

#line default
#line hidden
            WriteLiteral("\r\n</body>\r\n</html>\r\n\r\n\r\n\r\n\r\n\r\n");
        }
    }
}
