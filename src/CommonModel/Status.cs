namespace ADS
{
    using System.Collections.Generic;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Status part of a server response. Program treats ID 1 as success, and Results, serialized as
    /// repeated XML elements without a wrapper, carries the payload values.
    /// </summary>
    public class Status : BasicModel
    {
        public int ID { get; set; }
        public string Description { get; set; } = string.Empty;
        [XmlElement]
        public List<Result> Results { get; set; } = new List<Result>();
    }
}
