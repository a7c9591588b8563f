// Stands in for namespaces the app only imports and uses nothing from: PCLCrypto, Plugin.Connectivity (Xam.Plugin.Connectivity),
// ModernHttpClient, Plugin.InputKit.Shared.Validations (Xamarin.Forms.InputKit), and two of the app's own namespaces
// whose sources are absent (Language, TaldalioMobileSolution.Models). A namespace exists only with a type in it.
namespace PCLCrypto
{
    static class NamespaceMarker
    {
    }
}

namespace Plugin.Connectivity
{
    static class NamespaceMarker
    {
    }
}

namespace ModernHttpClient
{
    static class NamespaceMarker
    {
    }
}

namespace Plugin.InputKit.Shared.Validations
{
    static class NamespaceMarker
    {
    }
}

namespace Language
{
    static class NamespaceMarker
    {
    }
}

namespace TaldalioMobileSolution.Models
{
    static class NamespaceMarker
    {
    }
}
