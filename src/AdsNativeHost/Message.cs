/*
 * A plain data carrier of five string properties, all settable and null until assigned.
 */
namespace ADS
{
    class Message
    {
        public string command { get; set; }
        public string value { get; set; }
        public string data { get; set; }
        public string ticket { get; set; }
        public string address { get; set; }
    }
}
