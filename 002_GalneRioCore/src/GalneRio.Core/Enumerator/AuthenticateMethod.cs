/*
 * Lists three sign-in methods: two biometric options and a credentials option.
 */
namespace GalneRio.Core.Enumerator
{
    public enum AuthenticateMethod
    {
        FaceID,
        TouchID,
        UseCredentials
    }
}
