/*
 * Lets a UI element be dragged with the pointer through the EventSystem drag interfaces.
 * OnBeginDrag records the offset from the pointer to the element. OnDrag reapplies that offset, so
 * the element moves with the pointer without jumping to it. The element's sibling order changes at
 * the start and at the end of a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prirobex {
	public class DebugDragObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		private RectTransform rectTransform_;

		/// <summary>
		/// 横幅
		/// </summary>
		public float Width {
			get { 
				if(this.rectTransform_ != null) {
					return this.rectTransform_.sizeDelta.x; 
				}
				return 0;
			}
		}

		/// <summary>
		/// 縦幅
		/// </summary>
		public float Height {
			get { 
				if(this.rectTransform_ != null) {
					return this.rectTransform_.sizeDelta.y; 
				}
				return 0;
			}
		}

		private Vector2 dragOffset_ = Vector2.zero;
		public Vector2 DragOffset {
			get {
				return this.dragOffset_;
			}
		}

		void Awake () {
			if(this.rectTransform_ == null) {
				// GetComponentInChildren checks this object itself before its children.
				this.rectTransform_ = this.gameObject.GetComponentInChildren<RectTransform>();
			}
		}

		public void OnBeginDrag(PointerEventData e) {
			if(this.rectTransform_ == null) {
				this.rectTransform_ = this.gameObject.GetComponentInChildren<RectTransform>();
			}
			this.rectTransform_.SetAsFirstSibling();

			// Element at (100, 50) and pointer at (110, 60) give an offset of (-10, -10).
			this.dragOffset_.x = this.rectTransform_.position.x - e.position.x;
			this.dragOffset_.y = this.rectTransform_.position.y - e.position.y;
		}

		public void OnDrag(PointerEventData e) {

			this.rectTransform_.position = e.position + this.dragOffset_;
		}

		public void OnEndDrag(PointerEventData e) {
			this.rectTransform_.SetAsLastSibling();
		}
	}
}
