namespace ElbeRel
{
    /// <summary>
    /// User agent choice of a media strategy (MondoMediaStrategy.UserAgentStrategyIndex). 0 keeps the device's own
    /// user agent, 1 up to the number of userAgentString entries picks one of them, and PerVideo lets
    /// YouTubeVideoHelper pick one from the media URL.
    /// </summary>
    public enum TelritroMediaUserAgentStrategy
    {
        Default = 0,
        PerVideo = 100
    }
}
