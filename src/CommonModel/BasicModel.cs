/*
 * A base model with an emptiness flag that starts true and that XmlSerializer skips because of
 * XmlIgnore.
 */
namespace ADS
{
    using System.Xml.Serialization;

    public class BasicModel : IBasicModel
    {
        [XmlIgnore]
        public bool IsEmpty { get; set; } = true;
    }
}
