// Part of the plain stand-in of the Unity engine: layer masks.
namespace UnityEngine
{
	/// <summary>Layer masks of the engine's built-in layers (the project names no others).</summary>
	public struct LayerMask
	{
		private static readonly string[] layerNames_ = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		/// <summary>The bit mask of the named layers; unknown names add nothing.</summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames) {
				int layer = System.Array.IndexOf(layerNames_, name);
				if (0 <= layer && name != null) {
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
