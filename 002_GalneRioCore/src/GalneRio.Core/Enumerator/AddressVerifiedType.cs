/*
 * Enumerates address-verification outcomes, each pinned to an explicit integer from 0 to 4.
 */
namespace GalneRio.Core.Enumerator
{
    public enum AddressVerifiedType
    {
        NotVerified = 0,
        Verified = 1,
        UseUSPSAddress = 2,
        UseEntryAddress = 3,
        NoMatchUseEntryAddress = 4
    }
}
