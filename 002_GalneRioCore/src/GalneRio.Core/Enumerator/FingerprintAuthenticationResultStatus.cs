/*
 * Enumerates fingerprint authentication outcomes with explicit values; Unknown is 0, so an
 * uninitialized status reads as Unknown.
 */
namespace GalneRio.Core.Enumerator
{
    public enum FingerprintAuthenticationResultStatus
    {
        Unknown = 0,
        Succeeded = 1,
        FallbackRequested = 2,
        Failed = 3,
        Canceled = 4,
        TooManyAttempts = 5,
        UnknownError = 6,
        NotAvailable = 7
    }
}
