/*
 * Template for the email that sends a one-time login code for a device. It writes a greeting with
 * the user name, the request text, the code itself, and a table of technical details: browser,
 * device and operating system, IP address and location. After the table it writes BodyAsync's
 * output and then a closing text. The static RenderAsync overloads create the template with its
 * output and model and run ExecuteAsync; the string overload returns the rendered text.
 */
using IdentityServer.Models.Email;
using MiniRazor;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IdentityServer.Templates.Email
{
    #pragma warning disable
    internal partial class MfaDeviceLogin : TemplateBase<MfaDeviceMailModel>
    {
        /// <summary>
        /// Render template to output stream.
        /// </summary>
        /// <param name="output">Output stream to render to.</param>
        /// <param name="model">Model instance used for rendering.</param>
        public static async Task RenderAsync(TextWriter output, MfaDeviceMailModel model)
        {
            // Output and Model must be set before ExecuteAsync, because every Write goes to Output
            // and reads from Model.
            var instance = new MfaDeviceLogin { Output = output, Model = model };
            await instance.ExecuteAsync();
        }

        /// <summary>
        /// Render template to string.
        /// </summary>
        /// <param name="model">Model instance used for rendering.</param>
        public static async Task<string> RenderAsync(MfaDeviceMailModel model)
        {
            // The text is read only after the whole template has been written.
            using (var writer = new StringWriter())
            {
                await RenderAsync(writer, model);
                return writer.ToString();
            }
        }

        /// <inheritdoc />
        public override async Task ExecuteAsync()
        {
            Write(@"<table style=""margin: auto; width:100%; background-color: #FFFFFF; font-size: 12px; border: 1px solid #d42d33;"">
    <tr>
        <td colspan=""5"" style=""padding-top: 15px; text-align: left; font-weight: bold; font-size: 16px;"">
            ");

            Write(@Model.GreetingText);

            // A single space separates the greeting from the user name.
            Write(@" ");

            Write(@Model.UserName);

            Write(@"
        </td>
    </tr>
    <tr>
        <td colspan=""5"" style=""text-align: left; padding-bottom: 14px; padding-top: 14px; font-size: 14px; "">
            ");

            Write(@Model.MfaOtpRequestText);

            Write(@"
        </td>
    </tr>
    <tr>
        <td colspan=""5"" style=""text-align: left; padding-bottom: 14px; padding-top: 14px; font-size: 14px; "">
            ");

            // The code is written on a row of its own, between the request text and the technical
            // details.
            Write(@Model.MfaOtp);

            Write(@"
        </td>
    </tr>
    <tr>
        <td colspan=""5"" style=""text-align: left; padding-bottom: 14px; padding-top: 14px; font-size: 14px; "">
            ");

            Write(@Model.TechnicalInfoText);

            Write(@"
        </td>
    </tr>
    <tr>
        <td width=""40px""></td>
        <td width=""150px"" style=""text-align: left;"">Browser</td>
        <td width=""5px"">:</td>
        <td>
            ");

            // The Browser label is fixed text in the template, and only the value comes from the
            // model.
            Write(@Model.Browser);

            Write(@"
        </td>
        <td width=""40px""></td>
    </tr>
    <tr>
        <td width=""40px""></td>
        <td style=""text-align: left;"">OS / ");

            // The label cell reads "OS / " followed by the device value, and the value cell shows
            // the operating system.
            Write(@Model.Device);

            Write(@"</td>
        <td>:</td>
        <td>
            ");

            Write(@Model.OperatingSystem);

            Write(@"
        </td>
        <td width=""40px""></td>
    </tr>
    <tr>
        <td width=""40px""></td>
        <td style=""text-align: left;"">");

            // Here the label comes from the model's IpAddress and the value from IpAddressValue,
            // unlike the fixed Browser and Location labels.
            Write(@Model.IpAddress);

            Write(@"</td>
        <td>:</td>
        <td>
            ");

            Write(@Model.IpAddressValue);

            Write(@"
        </td>
        <td width=""40px""></td>
    </tr>
    <tr>
        <td width=""40px""></td>
        <td style=""text-align: left;"">Location</td>
        <td>:</td>
        <td>
            ");

            Write(@Model.Location);

            Write(@"
        </td>
        <td width=""40px""></td>
    </tr>
</table>
<br />
");

           // Whatever BodyAsync writes appears after the table and before the closing text.
           await BodyAsync();

            Write(@"");

            // The closing text is followed by two line breaks.
            Write(@Model.GoodByeText);

            Write(@"<br />
<br />
");
        }
    }
    #pragma warning restore
}
