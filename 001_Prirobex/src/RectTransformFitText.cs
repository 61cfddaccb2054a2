/*
 * Resizes a RectTransform on every Update, in edit mode too, to a Text component's preferred size
 * scaled by a per-axis rate. The flag value picks width, height or both, and Size sets both axes
 * at once. A dictionary built on first use maps each single flag to its adjust method, and Update
 * runs each method whose flag is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RectTransformFitText : MonoBehaviour {
	[System.Flags]
	public enum Type {
		None = 0,
		Size = 1 << 0,
		Width = 1 << 1,
		Height = 1 << 2
	}
	/// <summary>
	/// callbackDict_ starts null and is filled on first access, so each instance binds the
	/// delegates to its own methods.
	/// </summary>
	private System.Collections.Generic.Dictionary<Type, UnityEngine.Events.UnityAction> AdjustCallback {
		get {
			if(this.callbackDict_ == null) {
				this.callbackDict_ = new System.Collections.Generic.Dictionary<Type, UnityEngine.Events.UnityAction>();
				this.callbackDict_.Add(Type.Size, this.AdjustSize);
				this.callbackDict_.Add(Type.Width, this.AdjustWidth);
				this.callbackDict_.Add(Type.Height, this.AdjustHeight);
			}
			return callbackDict_;
		}
	}
	public float RateX {
		get {
			return this.rateVector_.x;
		}
		set {
			// Vector2 is a struct, so Set changes the field in place.
			this.rateVector_.Set(value, this.rateVector_.y);
		}
	}
	public float RateY {
		get {
			return this.rateVector_.y;
		}
		set {
			this.rateVector_.Set(this.rateVector_.x, value);
		}
	}
	public Vector2 Rate {
		get {
			return this.rateVector_;
		}
		set {
			this.rateVector_ = value;
		}
	}
	public Type CurrentType {
		get {
			return this.type_;
		}
	}
	/// <summary>
	/// Write-only; CurrentType reads the same field.
	/// </summary>
	public Type ChangeType {
		set { this.type_ = value; }
	}
	private void AdjustSize() {
		// Preferred 120 by 30 with rate (1.2, 1) gives a sizeDelta of 144 by 30.
		this.rectTransform_.sizeDelta = new Vector2(this.label_.preferredWidth * this.rateVector_.x, this.label_.preferredHeight * this.rateVector_.y);
	}
	private void AdjustWidth() {
		// The height is left as it is.
		this.rectTransform_.sizeDelta = new Vector2(this.label_.preferredWidth * this.rateVector_.x, this.rectTransform_.sizeDelta.y);
	}
	private void AdjustHeight() {
		this.rectTransform_.sizeDelta = new Vector2(this.rectTransform_.sizeDelta.x, this.label_.preferredHeight * this.rateVector_.y);
	}
	[SerializeField] private RectTransform rectTransform_;
	[SerializeField] private UnityEngine.UI.Text label_;
	[SerializeField] private Vector2 rateVector_ = Vector2.one;
	[SerializeField] private Type type_ = Type.Size;
	private System.Collections.Generic.Dictionary<Type, UnityEngine.Events.UnityAction> callbackDict_ = null;
	protected void Update() {
		// Missing references or Type.None skip the update and leave the size unchanged.
		if(
			this.rectTransform_ == null|| 
			this.label_ == null ||
			this.type_ == Type.None
		) {
			return;
		}

		// Only the single flags are keys; a combined value such as Width | Height runs each of its
		// flags.
		foreach(var adjust in this.AdjustCallback) {
			// Size combined with Width or Height sets that axis twice to the same value.
			if((this.type_ & adjust.Key) != 0) adjust.Value.Invoke();
		}
	}
}
