/*
 * Holds an XML element together with a string document identifier, with no logic of its own.
 */
namespace ADS
{
    using System.Xml.Serialization;
    using System.Xml;
    using System.Xml.Linq;

    public class ManifestSigned
    {
        public XElement Xml { get; set; }
        public string IDDocument { get; set; }
    }
}
