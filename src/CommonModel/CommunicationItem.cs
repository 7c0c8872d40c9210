/*
 * A plain record of an integer ID and origin ID, a date, a string value and an integer status.
 */
namespace ADS
{
    using System;

    public class CommunicationItem
    {
        public int ID { get; set; }
        public int IDOrigin { get; set; }
        public DateTime Date { get; set; }
        public string Value { get; set; }
        public int Status { get; set; }
    }
}
