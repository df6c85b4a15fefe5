namespace Gardaria.GarbeVex.Modes
{
    /// <summary>
    /// This service checks the connectivity of the device.
    /// </summary>
    public interface INetworkConnectionChecker
    {
        /// <summary>
        /// True when the device currently has a network connection.
        /// </summary>
        bool IsNetworkConnected();
    }
}
