/*
 * Holds a shared string constant for the wifi connectivity kind.
 */
namespace GalneRio.Core.Resources
{
    public class RunTimeConstants
    {
        public const string ConnectivityWifi = "wifi";
    }
}
