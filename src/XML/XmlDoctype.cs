/*
 * Fixed set of DTD identifiers in type-safe enum style, where the private constructor limits
 * instances to the three static fields.
 */
namespace WeldeTia.XML
{
    public sealed class XmlDoctype
    {
        public static readonly XmlDoctype HLASENIE_CHOV = new XmlDoctype("http://www.cehz.sk/dtd/hy-z.dtd");
        public static readonly XmlDoctype HLASENIE_LIAHEN = new XmlDoctype("http://www.cehz.sk/dtd/hy-z.dtd");
        public static readonly XmlDoctype PRESUN = new XmlDoctype("http://www.cehz.sk/dtd/hy-z.dtd");

        private string value;

        private XmlDoctype(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the identifier string passed to the constructor.
        /// </summary>
        public override string ToString()
        {
            return value;
        }
    }
}
