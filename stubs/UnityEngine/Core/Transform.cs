// Part of the plain stand-in of the Unity engine: the placement of objects and their hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Position, rotation and scale of an object relative to its parent, and its children.</summary>
	public class Transform : Component
	{
		internal Transform parent_;
		internal readonly List<Transform> children_ = new List<Transform>();
		internal Vector3 localPosition_ = Vector3.zero;
		internal Quaternion localRotation_ = Quaternion.identity;
		internal Vector3 localScale_ = Vector3.one;

		/// <summary>The top of the hierarchy this transform is in.</summary>
		internal Transform Root
		{
			get
			{
				Transform t = this;
				while (t.parent_ != null) {
					t = t.parent_;
				}
				return t;
			}
		}

		/// <summary>Copies the local placement of another transform.</summary>
		internal virtual void CopyFrom(Transform other)
		{
			localPosition_ = other.localPosition_;
			localRotation_ = other.localRotation_;
			localScale_ = other.localScale_;
		}

		//====================================================
		// Placement
		//====================================================

		/// <summary>Position relative to the parent.</summary>
		public Vector3 localPosition
		{
			get { return localPosition_; }
			set { localPosition_ = value; }
		}

		/// <summary>Rotation relative to the parent.</summary>
		public Quaternion localRotation
		{
			get { return localRotation_; }
			set { localRotation_ = value; }
		}

		/// <summary>Scale relative to the parent.</summary>
		public Vector3 localScale
		{
			get { return localScale_; }
			set { localScale_ = value; }
		}

		/// <summary>Rotation relative to the parent, as Euler angles in degrees.</summary>
		public Vector3 localEulerAngles
		{
			get { return localRotation_.eulerAngles; }
			set { localRotation_ = Quaternion.Euler(value); }
		}

		/// <summary>Position in the world.</summary>
		public Vector3 position
		{
			get { return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
			set { localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}

		/// <summary>Rotation in the world.</summary>
		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
			set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}

		/// <summary>Rotation in the world, as Euler angles in degrees.</summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>Scale in the world (product of the scales up the hierarchy).</summary>
		internal Vector3 LossyScale
		{
			get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.LossyScale, localScale_); }
		}

		/// <summary>A local point of this transform in world space.</summary>
		internal Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(LossyScale, point);
		}

		/// <summary>A world point in this transform's local space.</summary>
		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 scale = LossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			return new Vector3(
				scale.x != 0f ? local.x / scale.x : 0f,
				scale.y != 0f ? local.y / scale.y : 0f,
				scale.z != 0f ? local.z / scale.z : 0f);
		}

		/// <summary>Moves the transform by the given amounts along its own axes.</summary>
		public void Translate(float x, float y, float z)
		{
			position += rotation * new Vector3(x, y, z);
		}

		/// <summary>Turns the transform so that its forward axis points at the world point (world up kept up).</summary>
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 forward = worldPosition - position;
			if (forward.sqrMagnitude > 0f) {
				rotation = Quaternion.LookRotation(forward, Vector3.up);
			}
		}

		//====================================================
		// Hierarchy
		//====================================================

		/// <summary>Puts the transform under a parent (null: at the root), keeping its world placement.</summary>
		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>Puts the transform under a parent (null: at the root); worldPositionStays keeps its world placement.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parent_) {
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = LossyScale;
			GameObject go = gameObject_;
			bool wasActive = go.IsLive && go.activeInHierarchy;
			Transform oldRoot = Root;
			if (parent_ != null) {
				parent_.children_.Remove(this);
			}
			parent_ = parent;
			if (parent != null) {
				parent.children_.Add(this);
			} else {
				go.scene_ = oldRoot.gameObject_.scene_;
			}
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent_ != null ? parent_.LossyScale : Vector3.one;
				localScale_ = new Vector3(
					parentScale.x != 0f ? worldScale.x / parentScale.x : 0f,
					parentScale.y != 0f ? worldScale.y / parentScale.y : 0f,
					parentScale.z != 0f ? worldScale.z / parentScale.z : 0f);
			}
			bool isActive = go.IsLive && go.activeInHierarchy;
			if (isActive && !wasActive) {
				EngineHost.Activate(go);
			} else if (!isActive && wasActive) {
				EngineHost.Deactivate(go);
			}
		}

		/// <summary>The parent (null at the root).</summary>
		public Transform parent
		{
			get { return parent_; }
		}

		/// <summary>The number of children.</summary>
		public int childCount
		{
			get { return children_.Count; }
		}

		/// <summary>The child at the index.</summary>
		public Transform GetChild(int index)
		{
			return children_[index];
		}

		/// <summary>The place of the transform among its parent's children.</summary>
		public int GetSiblingIndex()
		{
			return parent_ == null ? 0 : parent_.children_.IndexOf(this);
		}

		/// <summary>Moves the transform to the index among its parent's children.</summary>
		public void SetSiblingIndex(int index)
		{
			if (parent_ == null) {
				return;
			}
			List<Transform> siblings = parent_.children_;
			siblings.Remove(this);
			siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
		}

		/// <summary>Moves the transform first among its parent's children.</summary>
		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		/// <summary>Moves the transform last among its parent's children.</summary>
		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}
	}

	/// <summary>The transform of a UI element: a size and an anchored position (plain data, no layout).</summary>
	public class RectTransform : Transform
	{
		/// <summary>The size of the rectangle.</summary>
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		/// <summary>The position of the pivot relative to the anchors (the local position here).</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition_.x, localPosition_.y); }
			set { localPosition_ = new Vector3(value.x, value.y, localPosition_.z); }
		}

		internal override void CopyFrom(Transform other)
		{
			base.CopyFrom(other);
			RectTransform rect = other as RectTransform;
			if (rect != null) {
				sizeDelta = rect.sizeDelta;
			}
		}
	}
}
