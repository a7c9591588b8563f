/*
 * Reads the app's localized strings by key from the generated TALDARENStringResource class.
 */
using GalneRio.Core.Interfaces;

namespace GalneRio.Core.Resources
{
    public class ResourceContainer : IResourceContainer
    {
        /// <summary>
        /// Base name of the string resources (TALDARENStringResource.resx)
        /// </summary>
        public static string ResourceId => "GalneRio.Core.Resources.TALDARENStringResource";

        public string GetString(string key)
        {
            // A null Culture means the current UI culture is used; a missing key gives null.
            return TALDARENStringResource.ResourceManager.GetString(key, TALDARENStringResource.Culture);
        }
    }
}
