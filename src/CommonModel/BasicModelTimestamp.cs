/*
 * Extends BasicModel with a timestamp that is kept as a plain string.
 */
namespace ADS
{
    public class BasicModelTimestamp : BasicModel
    {
        public string Timestamp { get; set; }
    }
}
