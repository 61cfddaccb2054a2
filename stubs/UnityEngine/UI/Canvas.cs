// Part of the plain stand-in of the Unity engine: the UI canvas, its scaler and its raycaster. Nothing is drawn.
namespace UnityEngine
{
	/// <summary>Where a canvas is drawn.</summary>
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace,
	}

	/// <summary>The root of a UI: the graphics under it are drawn (here: kept) by it. Its object gets a RectTransform.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		/// <summary>Where the canvas is drawn.</summary>
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		/// <summary>The camera of a camera-space or world-space canvas.</summary>
		public Camera worldCamera;
	}
}

namespace UnityEngine.UI
{
	/// <summary>Scales a canvas to the screen; the stand-in keeps its settings.</summary>
	public class CanvasScaler : MonoBehaviour
	{
		/// <summary>How the canvas is scaled.</summary>
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize,
		}

		/// <summary>How the canvas is scaled.</summary>
		public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
		/// <summary>The resolution the UI was laid out for.</summary>
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}

	/// <summary>Finds the graphics of a canvas under the pointer.</summary>
	public class GraphicRaycaster : MonoBehaviour
	{
		/// <summary>Order of this raycaster against others; higher goes first.</summary>
		public virtual int sortOrderPriority
		{
			get { return 0; }
		}
	}
}
