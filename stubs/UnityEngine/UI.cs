// Stands in for the Unity engine (namespace UnityEngine.UI: imported, nothing used).
namespace UnityEngine.UI
{
	internal static class Unused { }
}
