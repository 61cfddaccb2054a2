// Stand-in for the DebugMenu add-on: a namespace that the project names in a using directive and calls nothing from.
namespace DebugMenu
{
	/// <summary>
	/// Placeholder so that the namespace exists.
	/// </summary>
	internal static class Placeholder
	{
	}
}
