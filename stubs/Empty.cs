// Stand-ins for namespaces the scripts import and use nothing from: Unity's SceneManagement, Networking and
// Advertisements, MasterAudio (DarkTonic), DOTween's Core and Spine's examples. A namespace shows only
// through a type, so each holds one empty marker.
namespace UnityEngine.SceneManagement
{
    internal static class Marker { }
}

namespace UnityEngine.Networking
{
    internal static class Marker { }
}

namespace UnityEngine.Advertisements
{
    internal static class Marker { }
}

namespace DarkTonic.MasterAudio
{
    internal static class Marker { }
}

namespace DG.Tweening.Core
{
    internal static class Marker { }
}

namespace Spine.Unity.Examples
{
    internal static class Marker { }
}
