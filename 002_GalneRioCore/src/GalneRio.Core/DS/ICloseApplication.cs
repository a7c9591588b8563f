/*
 * Declares a single method for shutting down the running application.
 */
namespace GalneRio.Core.DS
{
    public interface ICloseApplication
    {
        void closeApplication();
    }
}
