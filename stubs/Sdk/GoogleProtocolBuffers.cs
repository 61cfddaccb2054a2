// Stand-in for Google's protocol buffers library (Google.ProtocolBuffers): a namespace that the project names in a using directive and calls nothing from.
namespace Google.ProtocolBuffers
{
	/// <summary>
	/// Placeholder so that the namespace exists.
	/// </summary>
	internal static class Placeholder
	{
	}
}
