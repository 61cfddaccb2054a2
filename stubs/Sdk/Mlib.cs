// Stand-in for the Mlib library: a namespace that the project names in a using directive and calls nothing from.
namespace Mlib
{
	/// <summary>
	/// Placeholder so that the namespace exists.
	/// </summary>
	internal static class Placeholder
	{
	}
}
