/*
 * An empty interface: implementing it adds no members.
 */
namespace GalneRio.Core.Services
{
    public interface ISlidingMenuServices
    {
    }
}
