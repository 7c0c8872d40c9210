/*
 * Wraps a Status that is created at construction, so it is non-null until reassigned.
 */
namespace ADS
{
    public class Response
    {
        public Status Status { get; set; } = new Status();
    }
}
