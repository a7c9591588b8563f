/*
 * Declares lookup of a string resource by its key.
 */
namespace GalneRio.Core.Interfaces
{
    public interface IResourceContainer
    {
        string GetString(string key);
    }
}
