namespace Ads.MessageModels
{
    // Sent through the Messenger when the ad network shows no ad.
    public class ADSError
    {
        public string ErrorText { get; set; }
    }
}
