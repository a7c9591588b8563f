/*
 * Declares a single platform hook that closes the running application.
 */
namespace GalneRio.Core.DS
{
    public interface IAndroidMethods
    {
        void CloseApp();
    }
}
