/*
 * Declares an internal class whose only member is an empty public constructor.
 */
namespace GalneRio.Core.Utilities
{
    class ApplicationProperties
    {
        public ApplicationProperties()
        {
        }
    }
}
