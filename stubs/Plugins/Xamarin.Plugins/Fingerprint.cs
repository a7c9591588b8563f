// Stands in for Plugin.Fingerprint 1.x (not served): CrossFingerprint.Current.AuthenticateAsync and its result types.
// The device has no enrolled fingerprint unless a test sets Status. SetCurrentActivityResolver is in stubs/Android.
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAuthenticationResultStatus
    {
        Unknown,
        Succeeded,
        FallbackRequested,
        Failed,
        Canceled,
        TooManyAttempts,
        UnknownError,
        NotAvailable
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

        public FingerprintAuthenticationResultStatus Status { get; set; }

        public string ErrorMessage { get; set; }
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static FingerprintImplementation Current { get; } = new FingerprintImplementation();
    }

    public class FingerprintImplementation
    {
        // What the sensor answers to the next prompts.
        public FingerprintAuthenticationResultStatus Status { get; set; } = FingerprintAuthenticationResultStatus.NotAvailable;

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(string reason, CancellationToken cancellationToken = default)
        {
            var status = cancellationToken.IsCancellationRequested ? FingerprintAuthenticationResultStatus.Canceled : Status;
            return Task.FromResult(new FingerprintAuthenticationResult
            {
                Status = status,
                ErrorMessage = status == FingerprintAuthenticationResultStatus.Succeeded ? null : status.ToString()
            });
        }
    }
}
