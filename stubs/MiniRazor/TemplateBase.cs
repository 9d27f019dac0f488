// Stand-in for MiniRazor (not served here): renders what the generated templates call.
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace MiniRazor
{
    /// <summary>Text that Write passes on as it is, without HTML encoding.</summary>
    public class RawString(string value)
    {
        public override string ToString() => value;
    }

    public abstract class TemplateBase<TModel>
    {
        private string attributeSuffix;

        public TextWriter Output { get; set; }

        public TModel Model { get; set; }

        public abstract Task ExecuteAsync();

        public RawString Raw(object value) => new RawString(value?.ToString());

        public void WriteLiteral(string literal) => Output.Write(literal);

        /// <summary>HTML-encodes the value unless it came from Raw.</summary>
        public void Write(object value)
        {
            if (value is RawString raw) Output.Write(raw.ToString());
            else if (value != null) Output.Write(WebUtility.HtmlEncode(value.ToString()));
        }

        public void BeginWriteAttribute(string name, string prefix, int prefixOffset, string suffix, int suffixOffset, int attributeValuesCount)
        {
            attributeSuffix = suffix;
            Output.Write(prefix);
        }

        public void WriteAttributeValue(string prefix, int prefixOffset, object value, int valueOffset, int valueLength, bool isLiteral)
        {
            Output.Write(prefix);
            if (isLiteral) WriteLiteral(value?.ToString());
            else Write(value);
        }

        public void EndWriteAttribute() => Output.Write(attributeSuffix);
    }
}
