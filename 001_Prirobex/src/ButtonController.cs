/*
 * Collects the Text, Image and Button components under this object and routes text, sprite,
 * click-listener and enabled changes to them. A negative index targets every element of the
 * matching array, and a non-negative index targets one element. OnEnable refills the three arrays
 * only outside play mode; in play mode it just disables the component, so the arrays keep the
 * contents serialized by the editor. Every indexed path goes through IsValidate, so an index out
 * of range, or a null array, makes the call do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタンのコントローラ.
/// </summary>
[ExecuteInEditMode]
public class ButtonController : MonoBehaviour
{
	#region :SerializeField variables

	/// <summary>
	/// テキストのターゲットリスト.
	/// </summary>
	[SerializeField]
	private Text[] targetTexts_;

	/// <summary>
	/// 画像のターゲットリスト.
	/// </summary>
	[SerializeField]
	private Image[] targetImages_;

	/// <summary>
	/// ボタンのターゲットリスト.
	/// </summary>
	[SerializeField]
	private Button[] targetButtons_;
	#endregion

	#region // Unity's functions.

	/// <summary>
	/// 有効化.
	/// </summary>
	protected void OnEnable()
	{
		// エディタの実行中専用処理.
		if(Application.isPlaying == false)
		{
			// GetComponentsInChildren also searches this object itself, and the true argument
			// includes inactive children, so the arrays track the whole current hierarchy each
			// time the editor enables the component.
			targetTexts_	= this.gameObject.GetComponentsInChildren<Text>(true);
			targetImages_	= this.gameObject.GetComponentsInChildren<Image>(true);
			targetButtons_	= this.gameObject.GetComponentsInChildren<Button>(true);
		}
		else
		{
			// ゲームの実行中処理.
			this.enabled = false;
		}
	}

	#endregion

	#region // Private functions.

	/// <summary>
	/// 配列のチェック.
	/// </summary>
	/// <param name="array">チェックする配列.</param>
	/// <param name="index">インデックス.</param>
	protected bool IsValidate(System.Array array, int index)
	{
		// Valid indices run from 0 to Length minus 1. For example, with Length 3, index 3 or -1
		// returns false, and so does a null array.
		if(array == null || !(0 <= index && index < array.Length))	return false;
		return true;
	}
	#endregion

	#region // Public accessor functions.

	/// <summary>
	/// テキストのセット.
	/// </summary>
	/// <param name="message">メッセージ.</param>
	/// <param name="index">インデックス.</param>
	public void SetText(string message, int index = -1)
	{
		// 全てのテキストに適用.
		if(index < 0)
		{
			// The negative-index branch skips IsValidate, so Array.ForEach receives the array
			// directly and throws ArgumentNullException if it is null.
			Array.ForEach(this.targetTexts_, (label) => { label.text = message; } );
			return;
		}

		// 特定のテキストに適用.
		if(this.IsValidate(this.targetTexts_, index))
		{
			this.targetTexts_[index].text = message;
		}
	}

	/// <summary>
	/// テキストの取得.
	/// </summary>
	/// <returns>現在のテキスト.</returns>
	/// <param name="index">インデックス.</param>
	public string GetText(int index = -1)
	{
		// A negative index reads the first label. An empty or null array falls through to
		// String.Empty, never null.
		if(index < 0) index = 0;
		if(this.IsValidate(this.targetTexts_, index))
		{
			return this.targetTexts_[index].text;
		}

		return System.String.Empty;
	}

	/// <summary>
	/// 画像のセット.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="index">インデックス.</param>
	public void SetImage(Sprite sprite, int index = -1)
	{
		// 全ての画像に適用.
		if(index < 0)
		{
			Array.ForEach(this.targetImages_, (image) => { image.sprite = sprite; } );
			return;
		}

		// 特定の画像に適用.
		if(this.IsValidate(this.targetImages_, index))
		{
			this.targetImages_[index].sprite = sprite;
		}
	}

	/// <summary>
	/// イベントの追加.
	/// </summary>
	/// <param name="action">コールバック.</param>
	/// <param name="index">インデックス.</param>
	public void AddEvent(UnityEngine.Events.UnityAction action, int index = -1)
	{
		// 全てのボタンに適用.
		if(index < 0)
		{
			// This adds the same action to every button, so the caller must remove it from each
			// button with RemoveEvent or RemoveAllEvent.
			Array.ForEach(this.targetButtons_, (button) => { button.onClick.AddListener(action); } );
			return;
		}

		// 特定のボタンに適用.
		if(this.IsValidate(this.targetButtons_, index))
		{
			this.targetButtons_[index].onClick.AddListener(action);
		}
	}

	/// <summary>
	/// イベントの撤去.
	/// </summary>
	/// <param name="action">コールバック.</param>
	/// <param name="index">インデックス.</param>
	public void RemoveEvent(UnityEngine.Events.UnityAction action, int index = -1)
	{
		// 全てのボタンに適用.
		if(index < 0)
		{
			Array.ForEach(this.targetButtons_, (button) => { button.onClick.RemoveListener(action); } );
			return;
		}

		// 特定のボタンに適用.
		if(this.IsValidate(this.targetButtons_, index))
		{
			this.targetButtons_[index].onClick.RemoveListener(action);
		}
	}

	/// <summary>
	/// すべてのイベントを撤去する.
	/// </summary>
	/// <param name="index">インデックス.</param>
	public void RemoveAllEvent(int index = -1)
	{
		// 全てのボタンに適用.
		if(index < 0)
		{
			// This clears every listener on each button's onClick, including any added outside
			// this class.
			Array.ForEach(this.targetButtons_, (button) => { button.onClick.RemoveAllListeners(); } );
			return;
		}

		// 特定のボタンに適用.
		if(this.IsValidate(this.targetButtons_, index))
		{
			this.targetButtons_[index].onClick.RemoveAllListeners();
		}
	}

	/// <summary>
	/// 配列の取得.
	/// </summary>
	protected T[] GetArray<T>() where T : MonoBehaviour
	{
		System.Type type = typeof(T);

		// The cast succeeds because T is exactly the element type. Any other MonoBehaviour type
		// falls through to null.
		if(type == typeof(Text))	return this.targetTexts_	as T[];
		if(type == typeof(Image))	return this.targetImages_	as T[];
		if(type == typeof(Button))	return this.targetButtons_	as T[];

		return null;
	}

	/// <summary>
	/// 有効と無効の切り替え.
	/// </summary>
	/// <param name="enabled">有効か無効か.</param>
	/// <param name="index">インデックス.</param>
	public void SetEnabled<T>(bool enabled, int index = -1) where T : MonoBehaviour
	{
		T[] components = this.GetArray<T>();

		// すべてのコンポーネントに適用.
		if(index < 0)
		{
			// There is no return here. IsValidate below rejects the negative index, so the
			// all-elements case ends after this line. For example, SetEnabled<Image>(false)
			// disables every image.
			Array.ForEach(components, (mono) => { mono.enabled = enabled; } );
		}

		// 特定のコンポーネントに適用.
		if(this.IsValidate(components, index))
		{
			// When GetArray returned null, IsValidate fails and nothing changes for a non-negative
			// index.
			components[index].enabled = enabled;
		}
	}

	#endregion
}
