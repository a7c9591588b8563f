namespace GalneRio.Core.Authentication
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// None is first, so it is the default of an unset BiometricTypes value.
    /// </summary>
    public enum BiometricTypes
    {
        None,
        Unknown,
        TouchId,
        FaceId,
        Pin,
        Credentials,
        DroidFingerPrint
    }

    /// <summary>
    /// Use this interface to separate the presentation logic from View to ViewModel.
    /// This way there's no need to add Native Authenticate specific code to the ViewModel
    /// 
    /// Modes supported are:
    /// - Touch ID
    /// - Face ID
    /// - PIN
    /// - Use device credentials (fall back to system password)
    /// - Use a custom fall back option (needs custom code) or hide fallback button
    /// </summary>
    public interface IAuthenticationLogic
    {

        event Action<BiometricTypes> BiometricsChecked;
        /// <summary>
        /// Reports which mode was used and whether authentication succeeded.
        /// </summary>
        event Action<BiometricTypes, bool> Authenticated;

        Task<bool> AuthenticateMe();

        bool ISFaceIDorTouchID();

        bool IsTouchID();

        void CheckBiometricOptions();

        void EnableDisableFaceTouchID(BiometricTypes BiometricType);

    }
}
