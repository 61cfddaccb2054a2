using UnityEngine;

namespace UnityEngine.UI
{
    // This Class is for the Transparent Raycast
    public class InvisibleGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);
            // Clearing the mesh draws nothing while the graphic still receives raycasts.
            vh.Clear();
        }
    }
}
