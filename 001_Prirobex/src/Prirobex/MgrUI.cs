/*
 * A singleton UI manager that owns a Canvas, a CanvasScaler and an EventSystem set in the
 * Inspector. It builds Image, RawImage, Button and Text elements from prefabs loaded through
 * MgrResource. The image and button builders attach their element under the canvas with
 * SetParentCanvas, which records it through a weak reference with a priority. Each registration
 * prunes dead entries, sorts by priority and rewrites sibling indices. Text drawing, window
 * shaking and window visibility go through delegates that other code installs; calling one while
 * it is unset only logs a warning. A lazily created fade controller is advanced every frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Prirobex
{
/// <summary>
/// UI管理
/// </summary>
public class MgrUI : MgrBase<MgrUI>
{
	/// <summary>
	/// These are the prefab resource paths under the UI root that the Create methods pass to
	/// MgrResource.Instance.LoadAndInstantiate.
	/// </summary>
	private const string PREFAB_ROOT_PATH = "UI";
	private const string PREFAB_IMAGE_PATH = PREFAB_ROOT_PATH + "/Image";
	private const string PREFAB_RAWIMAGE_PATH = PREFAB_ROOT_PATH + "/RawImage";
	private const string PREFAB_TEXT_PATH = PREFAB_ROOT_PATH + "/Text";
	private const string PREFAB_BUTTON_PATH = PREFAB_ROOT_PATH + "/Button";
	private const string PREFAB_COMBOBOX_PATH = PREFAB_ROOT_PATH + "/ComboBox";

	/// <summary>
	/// Canvasクラス。SerializeFieldを使い、Inspectorでパラメータ設定を行う
	/// </summary>
	[SerializeField]
	private Canvas canvas_;

	[SerializeField]
	private CanvasScaler canvasScaler_;

	[SerializeField]
	private EventSystem eventSystem_;

	//! UIフェード制御
	private UIFadeController	fadeInstance_ = null;
	/// <summary>
	/// SetupResolution calls ReApply on each of these after it changes the reference resolution;
	/// null entries are skipped.
	/// </summary>
	public	List<FitToCanvasSize>	fitTargets_ = new List<FitToCanvasSize>();
	
	/// <summary>
	/// テキスト描画用デリゲート
	/// </summary>
	public delegate void DrawTextCallback(object text, object arg);
	/// <summary>
	/// 画面揺らし用デリゲート
	/// </summary>
	public delegate void ShakeWindowCallback(float time);
	/// <summary>
	/// ウィンドウ表示制御用デリゲート
	/// </summary>
	public delegate void VisibleWindowCallback(bool visible);

	/// <summary>
	/// Other code installs these through the properties below. Each forwarding method checks for
	/// null and logs a warning instead of calling.
	/// </summary>
	private DrawTextCallback	drawTextFunc_ = null;
	private ShakeWindowCallback	shakeWindowFunc_ = null;
	private VisibleWindowCallback	visibleWindowFunc_ = null;
	private VisibleWindowCallback	visibleSelectWindowFunc_ = null;

	public static Vector2	VirtualScreen = new Vector2(960, 640);				///< 仮想スクリーンサイズ

	/// <summary>
	/// This is the pivot given to Sprite.Create, so generated sprites are centred on their texture.
	/// </summary>
	private static readonly Vector2	PivotCenter = new Vector2(0.5f, 0.5f);

	/// <summary>
	/// Canvas以下の管理対象の子供
	/// </summary>
	private class CanvasChild
	{
		/// <summary>
		/// The weak reference keeps the registry from holding UI objects alive. An entry whose
		/// target is gone is removed by RemoveDisableReference or by UpdateCanvasChildList.
		/// </summary>
		private System.WeakReference	weakRef_;
		private int	priority_ = int.MaxValue;

		public CanvasChild(System.WeakReference weakRef, int priority)
		{
			weakRef_ = weakRef;
			priority_ = priority;
		}

		public System.WeakReference Reference_
		{
			get{ return weakRef_; }
		}

		/// <summary>
		/// 参照先のオブジェクト
		/// </summary>
		public object TargetObject
		{
			get{ return weakRef_ != null ? weakRef_.Target : null; }
		}

		/// <summary>
		/// 優先度(値が小さいほど優先的に描画)
		/// </summary>
		public int Priority
		{
			get{ return priority_; }
			set{ priority_ = value; }
		}

		/// <summary>
		/// 描画順を更新する。参照先が消えている場合はfalse
		/// </summary>
		/// <param name="nSiblingIndex">設定する兄弟インデックス</param>
		public bool Update(int nSiblingIndex)
		{
			// TargetObject is compared as a plain object here, so this check only catches a
			// collected or absent target.
			if (TargetObject == null)
			{
				return false;
			}
			var targetObj = TargetObject as GameObject;
			// This test uses UnityEngine.Object's overloaded ==, which also treats a destroyed
			// GameObject as null. Entries for destroyed elements are therefore dropped even while
			// the weak reference still holds the managed wrapper. A target that is not a
			// GameObject also fails here.
			if (targetObj == null)
			{
				return false;
			}
			// SetSiblingIndex is skipped when the object already sits at the wanted index.
			if (targetObj.transform.GetSiblingIndex() != nSiblingIndex)
			{
				targetObj.transform.SetSiblingIndex(nSiblingIndex);
			}
			return true;
		}

		/// <summary>
		/// Sort uses this as a Comparison&lt;CanvasChild&gt;. A null argument compares equal to
		/// anything.
		/// </summary>
		public static int Compare(object a, object b)
		{
			CanvasChild childA = a as CanvasChild;
			CanvasChild childB = b as CanvasChild;
			if (childA == null || childB == null)
			{
				return 0;
			}
			return ComparePriority(childA, childB);
		}

		private static int ComparePriority(CanvasChild childA, CanvasChild childB)
		{
			// The order is ascending, so priority 1 sorts before priority 5 (1 - 5 = -4).
			return childA.Priority - childB.Priority;
		}
	}

	public static MgrUI Instance
	{
		get
		{
			// The manager is created on first access through CreateManagerInstance.
			if(instance_ == null)
			{
				instance_ = CreateManagerInstance("MgrUI");
			}
			return instance_;
		}
	}

	/// <summary>
	/// This lets callers test for the manager without creating it, which Instance would do.
	/// </summary>
	public static bool IsValidateInstance()
	{
		if(instance_ == null)
			return false;
		return true;
	}

	public Canvas Canvas_
	{
		get{ return canvas_; }
	}

	public CanvasScaler CanvasScaler_
	{
		get{ return canvasScaler_; }
	}

	public EventSystem EventSystem_
	{
		get{ return eventSystem_; }
	}

	// -------------------------------
	// テキスト描画用コールバック開始
	// -------------------------------

	/// <summary>
	/// テキスト描画用コールバック Get/Set
	/// </summary>
	public DrawTextCallback DrawTextFunc
	{
		get{ return drawTextFunc_; }
		set{ drawTextFunc_ = value; }
	}

	// -------------------------------
	// テキスト描画用コールバック終了
	// -------------------------------

	// -------------------------------
	// 画面揺らし用コールバック開始
	// -------------------------------

	/// <summary>
	/// 画面揺らし用コールバック Get/Set
	/// </summary>
	public ShakeWindowCallback ShakeWindowFunc
	{
		get{ return shakeWindowFunc_; }
		set{ shakeWindowFunc_ = value; }
	}

	// -------------------------------
	// 画面揺らし用コールバック終了
	// -------------------------------

	// -------------------------------
	// ウィンドウ表示制御用コールバック開始
	// -------------------------------

	/// <summary>
	/// ウィンドウ表示制御用コールバック Get/Set
	/// </summary>
	public VisibleWindowCallback VisibleWindowFunc
	{
		get{ return visibleWindowFunc_; }
		set{ visibleWindowFunc_ = value; }
	}

	/// <summary>
	/// セレクトウィンドウ表示制御用コールバック Get/Set
	/// </summary>
	public VisibleWindowCallback VisibleSelectWindowFunc
	{
		get{ return visibleSelectWindowFunc_; }
		set{ visibleSelectWindowFunc_ = value; }
	}

	// -------------------------------
	// ウィンドウ表示制御用コールバック終了
	// -------------------------------

	public UIFadeController	UIFadeInstance
	{
		get
		{
			if(fadeInstance_ == null)
			{
				// On first access the controller is created with priority 0;
				// CreateUIFadeController can pass a different priority.
				fadeInstance_ = UIFadeController.Create(Canvas_, CanvasScaler_, 0);
			}
			return fadeInstance_;
		}
	}

	/// <summary>
	/// 自身の参照Listにアクセスする
	/// </summary>
	private List<CanvasChild>	CanvasChildList
	{
		get
		{
			// The list is re-created if it was set to null, so callers never get null.
			if(childList_ == null)
				childList_ = new List<CanvasChild>();
			return childList_;
		}
	}

	/// <summary>
	/// 管理対象の子供参照
	/// </summary>
	private List<CanvasChild>	childList_ = new List<CanvasChild>();			

    protected override void OnStart()
    {
		// OnStart restores the list for the same reason as CanvasChildList.
		if(childList_ == null)
			childList_ = new List<CanvasChild>();

		if ((Canvas_ != null) && (MgrCamera.Instance != null)) {
			Camera uiCamera = MgrCamera.Instance.UICamera;
			Canvas_.worldCamera = uiCamera;

			RectTransform rectTransform = Canvas_.gameObject.transform as RectTransform;
			if ((uiCamera != null) && (rectTransform != null)) {
				// Half the canvas height makes the camera's vertical view match the canvas. For a
				// canvas 640 high the size is 320, so the camera sees 640 units.
				uiCamera.orthographicSize = rectTransform.sizeDelta.y * 0.5f;
			}
		}
    }

    protected override void OnUpdate()
    {
		// The fade advances only once it exists, through either UIFadeInstance or
		// CreateUIFadeController.
		if(fadeInstance_ != null)
		{
			fadeInstance_.Update(Time.deltaTime);
		}
	}

	protected override void OnFinalize()
	{
		// Canvas以下を削除
		if ((canvas_ != null) && 0 < canvas_.transform.childCount) {
			for (int iChild = 0; iChild < canvas_.transform.childCount; ++iChild) {
				Transform child = canvas_.transform.GetChild(iChild);
				GameObject.Destroy(child.gameObject);
			}
		}
	}

	#region child

	/// <summary>
	/// 参照にアクセスしているオブジェクトが消えている場合のクリア
	/// </summary>
	protected void RemoveDisableReference()
	{
		// The loop walks backward so RemoveAt does not shift entries not yet visited. Only a null
		// entry or a collected target is removed, because destroyed-but-uncollected GameObjects
		// still compare non-null as plain objects.
		if (0 < CanvasChildList.Count) 
        {
			for (int i = CanvasChildList.Count - 1; i >= 0; --i)
			{
				if (CanvasChildList[i] == null || CanvasChildList[i].TargetObject == null) 
				{
					CanvasChildList.RemoveAt(i);
				} 
			}
		}
	}

	protected void UpdateCanvasChildList()
	{
		// An empty list has nothing to sort or reorder.
		if ( CanvasChildList.Count <= 0 ) {
			return;
		}

		// List.Sort is not stable, so entries with equal priority may swap their relative order
		// between calls.
		CanvasChildList.Sort(CanvasChild.Compare);
		
		// After sorting, the list index becomes the sibling index. Priorities [5, 1, 3] sort to
		// [1, 3, 5] and get sibling indices 0, 1 and 2, so the smallest priority sits first under
		// the canvas. The loop runs backward so that removing a dead entry leaves lower indices
		// unchanged.
		for (int i = CanvasChildList.Count - 1; i >= 0; --i)
		{
			if(!CanvasChildList[i].Update(i))
			{
				CanvasChildList.RemoveAt(i);
			}
		}		
	}

	#endregion child

	/// <summary>
	/// If the controller already exists, only its priority changes.
	/// </summary>
	public void CreateUIFadeController(int priority)
	{
		if(fadeInstance_ == null)
		{
			fadeInstance_ = UIFadeController.Create(Canvas_, CanvasScaler_, priority);
		}
		else
		{
			fadeInstance_.SetPriority(priority);
		}
		// Whether it was just created or only re-prioritised, the controller is left hidden.
		if(fadeInstance_ != null)
		{
			fadeInstance_.Visible = false;
		}
	}

	public void SetupResolution(Vector2 referenceResolution)
	{
		// In WorldSpace mode the method returns before touching the scaler or the fit targets.
		if ( canvas_.renderMode == RenderMode.WorldSpace ) {
            Debug.SysLogWarning("Disable SetupResolution RenderMode.WorldSpace!!");
            return;
        }

		CanvasScaler_.referenceResolution = referenceResolution;

		// The fit targets are re-applied after the new reference resolution is set.
		if (fitTargets_ != null && 0 < fitTargets_.Count) {
			for (int i = 0; i < fitTargets_.Count; ++i) {
				if (fitTargets_[i] != null) {
					fitTargets_[i].ReApply();
				}
			}
		}
	}

    /// <summary>
    /// UIの描画優先度を設定を行う
    /// </summary>
    /// <param name="childObject">優先度を変更したいUIのGameObject</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    public void SetPriority(GameObject childObject, int priority)
    {
        // This updates only the stored priority. Sibling order changes the next time
        // UpdateCanvasChildList runs, which in this class happens only from SetParentCanvas.
        if (childObject == null)
        {
            return;
        }

        CanvasChild child = CanvasChildList.Find((match) =>
        {
            if (match.TargetObject == null)
            {
                return false;
            }
            var targetObj = match.TargetObject as GameObject;
            if (targetObj == null)
            {
                return false;
            }

            // Find returns the first matching entry. An object never registered through
            // SetParentCanvas is ignored.
            return targetObj.Equals(childObject);
        });
        if (child != null)
        {
            child.Priority = priority;
        }
    }

	/// <summary>
	/// 管理対象のUIのPrefabをCanvasの子供として登録する
	/// </summary>
    /// <param name="childObject">登録したいMrgUIPrefabオブジェクト</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="worldPositionStays">親が変更された際に親のTransform行列を元にスケール・回転・座標を再計算するか否か</param>
	public void SetParentCanvas(GameObject childObject, int priority = 0, bool worldPositionStays = false)
	{
		if(childObject == null)
			return;
		// With worldPositionStays false, the element keeps its local position, rotation and scale
		// relative to the canvas.
		childObject.transform.SetParent(Canvas_.gameObject.transform, worldPositionStays);

		// Each call adds a new entry, even for an object that is already registered.
		CanvasChild child = new CanvasChild(new System.WeakReference(childObject), priority);
		CanvasChildList.Add (child);

		// The steps run in order: add, prune collected entries, then sort and reindex. The new
		// element therefore gets its slot at once.
		RemoveDisableReference();

		UpdateCanvasChildList();
	}

    /// <summary>
    /// MgrUIImagePrefabのCreate
	/// Image*スクリーンスペースコンポーネント
    /// </summary>
    /// <param name="texPath">テクスチャへのリソースパス</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public Image CreateImage(string texPath, int priority = 0, Vector2 position = new Vector2(), Vector2 size = new Vector2())
    {
		var imgObject = MgrResource.Instance.LoadAndInstantiate(PREFAB_IMAGE_PATH, true) as GameObject;
		if (imgObject == null)
        {
            Debug.SysLogWarning("prefab = null, Error!!");
            return null;
        }

		// The Image may sit on a child of the instantiated prefab. Only if none exists is one
		// added to the prefab root.
		Image imageObject = imgObject.GetComponentInChildren<Image>();
		if (imageObject == null) {
			imageObject = imgObject.AddComponent<Image>();
		}
		if (imageObject != null)
		{
			// The element is attached and ordered before the texture is loaded, and destroyed again
			// when the texture path fails and null is returned.
			SetParentCanvas(imageObject.gameObject, priority, false);

			// With a null or empty path no sprite is set, and the size stays exactly as passed.
			if (!string.IsNullOrEmpty(texPath))
			{
				var tex = MgrResource.Instance.LoadAndInstantiate(texPath, false) as Texture2D;
				if (tex == null)
				{
					Debug.SysLogWarning(string.Format("loadTex({0}) = null, Error!!", texPath));
					GameObject.Destroy(imgObject);
					return null;
				}
				Rect r = new Rect(0, 0, tex.width, tex.height);
				Sprite spr = Sprite.Create(tex, r, PivotCenter);
				imageObject.sprite = spr;

				// A zero size means use the texture's own size. With the default (0,0) and a
				// 256x128 texture, sizeDelta becomes 256x128.
				if (size.Equals(new Vector2()))
				{
					size.Set (tex.width, tex.height);
				}
			}

			// Position and size are applied after parenting, so anchoredPosition is relative to
			// the canvas.
			RectTransform rtf = imageObject.gameObject.transform as RectTransform;
			if (rtf != null)
			{
				rtf.anchoredPosition = position;
				rtf.sizeDelta = size;
			}
		}
		return imageObject;
	}

    /// <summary>
    /// MgrUIImagePrefabのCreate
	/// Image*スクリーンスペースコンポーネント
    /// </summary>
    /// <param name="targetId">MgrTextScratアクス用ID</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public Image CreateImage(int targetId, int priority = 0, Vector2 position = new Vector2(), Vector2 size = new Vector2())
	{
		// The texture path comes from GetValue. A null or empty result returns null without
		// loading anything.
		var path = GetValue(targetId);
		if (!string.IsNullOrEmpty(path))
		{
			return CreateImage(path, priority, position, size);
		}
		return null;
	}

    /// <summary>
    /// MgrUIImagePrefabのCreate
	/// Image*スクリーンスペースコンポーネント
    /// </summary>
    /// <param name="texPath">テクスチャへのリソースパス</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public Image CreateImageAsync(string texPath, int priority = 0, Vector2 position = new Vector2(), Vector2 size = new Vector2())
    {
		// This runs the same steps as CreateImage, synchronously, and returns the element
		// directly.
		var imgObject = MgrResource.Instance.LoadAndInstantiate(PREFAB_IMAGE_PATH, true) as GameObject;
		if (imgObject == null)
        {
            Debug.SysLogWarning("prefab = null, Error!!");
            return null;
        }

		Image imageObject = imgObject.GetComponentInChildren<Image>();
		if (imageObject == null) {
			imageObject = imgObject.AddComponent<Image>();
		}
		if (imageObject != null)
		{
			SetParentCanvas(imageObject.gameObject, priority, false);

			if (!string.IsNullOrEmpty(texPath))
			{
				var tex = MgrResource.Instance.LoadAndInstantiate(texPath, false) as Texture2D;
				if (tex == null)
				{
					Debug.SysLogWarning(string.Format("loadTex({0}) = null, Error!!", texPath));
					GameObject.Destroy(imgObject);
					return null;
				}
				Rect r = new Rect(0, 0, tex.width, tex.height);
				Sprite spr = Sprite.Create(tex, r, PivotCenter);
				imageObject.sprite = spr;

				if (size.Equals(new Vector2()))
				{
					size.Set (tex.width, tex.height);
				}
			}

			RectTransform rtf = imageObject.gameObject.transform as RectTransform;
			if (rtf != null)
			{
				rtf.anchoredPosition = position;
				rtf.sizeDelta = size;
			}
		}
		return imageObject;
	}

    /// <summary>
    /// MgrUIImagePrefabのCreate
	/// Image*スクリーンスペースコンポーネント
    /// </summary>
    /// <param name="targetId">MgrTextScratアクス用ID</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public Image CreateImageAsync(int targetId, int priority = 0, Vector2 position = new Vector2(), Vector2 size = new Vector2())
	{
		// A null or empty path from GetValue returns null.
		var path = GetValue(targetId);
		if (!string.IsNullOrEmpty(path))
		{
			return CreateImageAsync(path, priority, position, size);
		}
		return null;
	}

    /// <summary>
    /// MgrUIRawImagePrefabのCreate
	/// Image*スクリーンスペースコンポーネント
    /// </summary>
    /// <param name="texPath">テクスチャへのリソースパス</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public RawImage CreateRawImage(string texPath, int priority = 0, Vector2 position = new Vector2(), Vector2 size = new Vector2())
    {
		// This works like CreateImage, but the texture goes straight into RawImage.texture with no
		// sprite.
		var imgObject = MgrResource.Instance.LoadAndInstantiate(PREFAB_RAWIMAGE_PATH, true) as GameObject;
		if (imgObject == null)
        {
            Debug.SysLogWarning("prefab = null, Error!!");
            return null;
        }

		RawImage imageObject = imgObject.GetComponentInChildren<RawImage>();
		if (imageObject == null) {
			imageObject = imgObject.AddComponent<RawImage>();
		}
		if (imageObject != null)
		{
			SetParentCanvas(imageObject.gameObject, priority, false);

			if (!string.IsNullOrEmpty(texPath))
			{
				var tex = MgrResource.Instance.LoadAndInstantiate(texPath, false) as Texture2D;
				if (tex == null)
				{
					Debug.SysLogWarning(string.Format("loadTex({0}) = null, Error!!", texPath));
					GameObject.Destroy(imgObject);
					return null;
				}

				// No sprite or pivot is involved here; the whole texture is shown.
				imageObject.texture = tex;

				// A zero size takes the texture's size, as in CreateImage.
				if (size.Equals(new Vector2()))
				{
					size.Set (tex.width, tex.height);
				}
			}

			RectTransform rtf = imageObject.gameObject.transform as RectTransform;
			if (rtf != null)
			{
				rtf.anchoredPosition = position;
				rtf.sizeDelta = size;
			}
		}
		return imageObject;
	}

    /// <summary>
    /// MgrUIRawImagePrefabのCreate
	/// Image*スクリーンスペースコンポーネント
    /// </summary>
    /// <param name="targetId">MgrTextScratアクス用ID</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public RawImage CreateRawImage(int targetId, int priority = 0, Vector2 position = new Vector2(), Vector2 size = new Vector2())
	{
		// A null or empty path from GetValue returns null.
		var path = GetValue(targetId);
		if (!string.IsNullOrEmpty(path))
		{
			return CreateRawImage(path, priority, position, size);
		}
		return null;
	}

    /// <summary>
    /// MgrUIRawImagePrefabの非同期でCreate
	/// Image*スクリーンスペースコンポーネント
    /// </summary>
    /// <param name="texPath">テクスチャへのリソースパス</param>
	/// <param name="callback">生成したオブジェクトの受け取り用コールバック</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public bool CreateRawImageAsync(string texPath, System.Action<Object> callback, int priority = 0, Vector2 position = new Vector2(), Vector2 size = new Vector2())
	{
		// The prefab loads through LoadAndInstantiateAsync. The texture is still loaded
		// synchronously inside the completion callback.
		return MgrResource.Instance.LoadAndInstantiateAsync(
			PREFAB_RAWIMAGE_PATH,
			(asset) =>
			{
				// The element is the instance the load made, and the caller gets it only through
				// callback. The return value only reflects whether the load request was started.
				var imgObject = asset as GameObject;
				if (imgObject == null)
				{
					Debug.SysLogWarning("prefab = null, Error!!");
					callback(null);
					return;
				}

				RawImage imageObject = imgObject.GetComponentInChildren<RawImage>();
				if (imageObject == null) {
					imageObject = imgObject.AddComponent<RawImage>();
				}
				if (imageObject != null)
				{
					// Parenting and ordering happen inside the callback, once the prefab instance
					// exists.
					SetParentCanvas(imageObject.gameObject, priority, false);

					if (!string.IsNullOrEmpty(texPath))
					{
						var tex = MgrResource.Instance.LoadAndInstantiate(texPath, false) as Texture2D;
						if (tex == null)
						{
							Debug.SysLogWarning(string.Format("loadTex({0}) = null, Error!!", texPath));
							GameObject.Destroy(imgObject);
							// As when the prefab fails, the callback receives null.
							callback(null);
							return;
						}

						imageObject.texture = tex;

						// A zero size takes the texture's size. Because size is captured by the
						// lambda, the change is visible only within this callback.
						if (size.Equals(new Vector2()))
						{
							size.Set (tex.width, tex.height);
						}
					}

					RectTransform rtf = imageObject.gameObject.transform as RectTransform;
					if (rtf != null)
					{
						rtf.anchoredPosition = position;
						rtf.sizeDelta = size;
					}
				}
				callback(imageObject);
			}, true);
	}

    /// <summary>
    /// MgrUIRawImagePrefabの非同期でCreate
	/// Image*スクリーンスペースコンポーネント
    /// </summary>
    /// <param name="targetId">MgrTextScratアクス用ID</param>
	/// <param name="callback">生成したオブジェクトの受け取り用コールバック</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public bool CreateRawImageAsync(int targetId, System.Action<Object> callback, int priority = 0, Vector2 position = new Vector2(), Vector2 size = new Vector2())
	{
		// A null or empty path returns false, and no load or callback happens.
		var path = GetValue(targetId);
		if (!string.IsNullOrEmpty(path))
		{
			return CreateRawImageAsync(path, callback, priority, position, size);
		}
		return false;
	}

	/// <summary>
	/// MgrUIButtonPrefabのCreate
	/// </summary>
    /// <param name="texPath">テクスチャへのリソースパス</param>
    /// <param name="text">テキスト</param>
    /// <param name="priority">優先度(値が小さいほど優先的に描画)</param>
	public Button CreateButton(string texPath, string text = null, int priority = 0)
	{
		var objButton = MgrResource.Instance.LoadAndInstantiate(PREFAB_BUTTON_PATH, true) as GameObject;
		if (objButton == null)
		{
			Debug.SysLogWarning("prefab = null, Error!!");
			return null;
		}

		// The texture path is not checked for empty here. The method relies on LoadAndInstantiate
		// returning null, which destroys the button and returns null.
		var tex = MgrResource.Instance.LoadAndInstantiate(texPath, false) as Texture2D;
		if (tex == null)
		{
			Debug.SysLogWarning(string.Format("loadTex({0}) = null, Error!!", texPath));
			GameObject.Destroy(objButton);
			return null;
		}

		Button theButton = objButton.GetComponentInChildren<Button>();
		if (theButton == null) {
			theButton = objButton.AddComponent<Button>();
		}
		if (theButton != null)
		{
			// The button is registered under the canvas before its sprite and text are set.
			SetParentCanvas(theButton.gameObject, priority, false);

			Texture2D texture = tex;
			Rect rect = new Rect(0, 0, tex.width, tex.height);
			if (texture != null) {
				// The sprite covers the whole texture, centred.
				theButton.image.sprite = Sprite.Create(texture, rect, PivotCenter);
			}

			// 必要なら文字設定
			if (!string.IsNullOrEmpty(text))
			{
				// The first Text found under the button receives the label. A null or empty text
				// leaves the prefab's label unchanged.
				Text theText = theButton.gameObject.GetComponentInChildren<Text>();
				if (theText != null) {
					theText.text = text;
				}
			}
		}
		return theButton;
	}

    /// <summary>
    /// MgrUIButtonPrefabのCreate
    /// </summary>
    /// <param name="texPath">テクスチャへのリソースパス</param>
    /// <param name="text">表示テキスト</param>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public Button CreateButton(string texPath, string text, Vector2 position, Vector2 size)
	{
		// Priority is fixed at 0 here. Unlike CreateImage, a zero size is applied as is and gives
		// a zero-sized rect.
		Button theButton = CreateButton(texPath, text);
		if(theButton != null)
		{
			RectTransform rtf = theButton.gameObject.transform as RectTransform;
			if (rtf != null)
			{
				rtf.anchoredPosition = position;
				rtf.sizeDelta = size;
			}
		}
		return theButton;
	}

    /// <summary>
    /// MgrUITextPrefabのCreate
    /// </summary>
    /// <param name="position">座標</param>
    /// <param name="size">大きさ</param>
	public Text CreateText(Vector2 position = new Vector2(), Vector2 size = new Vector2())
    {
		// The text object is positioned but not passed to SetParentCanvas, so this method neither
		// reparents it nor tracks it for ordering.
		var imgObject = MgrResource.Instance.LoadAndInstantiate(PREFAB_TEXT_PATH, true) as GameObject;
		if (imgObject == null)
        {
            Debug.SysLogWarning("prefab = null, Error!!");
            return null;
        }

		Text textObject = imgObject.GetComponentInChildren<Text>();
		if (textObject == null) {
			textObject = imgObject.AddComponent<Text>();
		}
		if (textObject != null && textObject.rectTransform != null)
        {
			// A zero vector leaves the prefab's own position, and the same holds for size.
			if (!position.Equals(new Vector2()))
			{
				textObject.rectTransform.anchoredPosition = position;
			}

			if (!size.Equals(new Vector2()))
			{
				textObject.rectTransform.sizeDelta = size;
			}
		}
		return textObject;
	}

	/// <summary>
	/// テキスト描画用コールバック呼び出し
	/// </summary>
    /// <param name="text">描画したいテキスト</param>
	public void DrawText(string text)
	{
		if (DrawTextFunc != null)
		{
			// The second argument to the callback is the text position name, or the talk name when
			// the position is empty.
			var name = MgrTextScript.Instance.CmdTextMgr.TextPosition;
			if (string.IsNullOrEmpty(name))
			{
				name = MgrTextScript.Instance.CmdTextMgr.TalkName;
			}
			DrawTextFunc(text, name);
		}
		else
		{
			Debug.SysLogWarning("DrawTextFunc = null, Failed!!");
		}
	}

	public void DrawTextArray(string[] textArray, object param)
	{
		if (DrawTextFunc != null)
		{
			// The array is passed as the callback's object text parameter, so the receiver must
			// tell a string[] apart from a single string.
			DrawTextFunc(textArray, param);
		}
		else
		{
			Debug.SysLogWarning("DrawTextFunc = null, Failed!!");
		}
	}

	/// <summary>
	/// 画面揺らし用コールバック
	/// </summary>
    /// <param name="time">揺らす時間</param>
	public void ShakeWindow(float time)
	{
		// The call is forwarded only when a callback is installed; otherwise only a warning is
		// logged.
		if (ShakeWindowFunc != null)
		{
			ShakeWindowFunc(time);
		}
		else
		{
			Debug.SysLogWarning("ShakeWindowFunc = null, Failed!!");
		}
	}

	/// <summary>
	/// ウィンドウ表示制御用コールバック呼び出し
	/// </summary>
    /// <param name="visible">visible=TRUE.表示 visible=FALSE.消去</param>
	public void VisibleWindow(bool visible)
	{
		// The same forwarding rule applies to the main window.
		if (VisibleWindowFunc != null)
		{
			VisibleWindowFunc(visible);
		}
		else
		{
			Debug.SysLogWarning("VisibleWindowFunc = null, Failed!!");
		}
	}

	/// <summary>
	/// セレクトウィンドウ表示制御用コールバック呼び出し
	/// </summary>
    /// <param name="visible">visible=TRUE.表示 visible=FALSE.消去</param>
	public void VisibleSelectWindow(bool visible)
	{
		// The same forwarding rule applies to the select window.
		if (VisibleSelectWindowFunc != null)
		{
			VisibleSelectWindowFunc(visible);
		}
		else
		{
			Debug.SysLogWarning("VisibleSelectWindowFunc = null, Failed!!");
		}
	}
}
}
