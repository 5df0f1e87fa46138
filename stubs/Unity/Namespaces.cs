// Stand-in for the namespaces of plug-ins the scripts import but never use (DOTween, XCharts, Master Audio,
// WellFired, HighlightingSystem, PELSALOR, BradaLor, DWMaths, Data, UnityEngine.Networking): each holds one
// internal placeholder so that the using directives compile. Nothing in them is used.
namespace DG.Tweening { internal static class Placeholder { } }
namespace XCharts { internal static class Placeholder { } }
namespace DarkTonic.MasterAudio { internal static class Placeholder { } }
namespace WellFired { internal static class Placeholder { } }
namespace HighlightingSystem { internal static class Placeholder { } }
namespace PELSALOR { internal static class Placeholder { } }
namespace BradaLor { internal static class Placeholder { } }
namespace DWMaths { internal static class Placeholder { } }
namespace Data { internal static class Placeholder { } }
namespace UnityEngine.Networking { internal static class Placeholder { } }
