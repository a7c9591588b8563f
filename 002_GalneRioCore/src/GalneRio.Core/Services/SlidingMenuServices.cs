/*
 * Declares an ISlidingMenuServices implementation that has only an empty constructor.
 */
using GalneRio.Core.Models;

namespace GalneRio.Core.Services
{
    public class SlidingMenuServices : ISlidingMenuServices
    {
        public SlidingMenuServices()
        {
        }
    }
}
