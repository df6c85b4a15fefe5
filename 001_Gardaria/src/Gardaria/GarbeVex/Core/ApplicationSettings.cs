namespace Gardaria.Core
{
    /// <summary>
    /// The user's choices; Environment reads them from Storage and writes them back on
    /// SaveApplicationSettings, so they last between starts.
    /// </summary>
    public class ApplicationSettings
    {
        public bool StayOffline { get; set; }
        public int FontSize { get; set; } = 16;
        public bool IsRemoveAdsBought { get; set; }
        public RateStatus RateStatus { get; set; }
    }
}
