// Stands in for the Unity engine (namespace UnityEngine.UI, imported by EnemyGroup and EnemyGroup2 with nothing used from it).
namespace UnityEngine.UI
{
	internal static class Unused { }
}
