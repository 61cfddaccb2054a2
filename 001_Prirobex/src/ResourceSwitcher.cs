/*
 * Assigns a loaded resource to the components registered under its name. OnSwitchResources finds
 * the first TargetProperty whose resourceName_ equals the resource's name and hands the resource
 * to a handler chosen by each component's exact type. RawImage gets a Texture, while Image and
 * SpriteRenderer get a Sprite; a slot that already holds one is left alone. Handlers read the
 * component from targetComponent_, which SwitchResourceImpl sets just before each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リソースを差し替えるクラス
/// </summary>
[ExecuteInEditMode]
public class ResourceSwitcher : MonoBehaviour
{
	[Serializable]
	private class TargetProperty
	{
		public List<Component>	componentList_	= null;
		public string			resourceName_	= string.Empty;

		/// <summary>コンストラクタ</summary>
		public TargetProperty( string resName, List<Component> list=null )
		{
			if( null == list ) {
				list = new List<Component>();
			}
			resourceName_ 	= resName;
			componentList_	= list;
		}

		/// <summary>リソース名が同一かどうか</summary>
		public bool IsEqualsName( string name )
		{
			return string.Equals( resourceName_, name );
		}
	}

	[SerializeField, HideInInspector]
	private List<TargetProperty> switchTargetList_					= new List<TargetProperty>();				//!< 切り替え対象リスト

	/// <summary>
	/// Filled once by OnInitialize, so OnSwitchResources needs Awake to have run first.
	/// </summary>
	private Dictionary<Type, Action<UnityEngine.Object>> switchCallback_	= null;						//!< スイッチ用コールバック
	private object targetComponent_											= null;						//!< ターゲットとなるコンポーネント

	#region mono behabior methods.
	/// <summary>実行開始</summary>
	protected void Awake()
	{
		// Runs in the editor too, because of ExecuteInEditMode.
		OnInitialize();
		this.enabled = false;	// Updateを削除する
	}
	#endregion


	#region private methods.
	//---------------------------------------.
	// リソース名からターゲット取得
	private TargetProperty FindTargetProperty( string name )
	{
		return switchTargetList_.Find(
			delegate( TargetProperty obj ) {
				return obj.IsEqualsName( name );
			}
		);
	}

	// リソース名からインデックス取得
	private int FindIndexTargetProperty( string name )
	{
		return switchTargetList_.FindIndex(
			delegate( TargetProperty obj ) {
				return obj.IsEqualsName( name );
			}
		);
	}

	//----------------------------------------.
	// UnityEngine.UI.RawImage
	private void SwitchRawImageResource( UnityEngine.Object res )
	{
		UnityEngine.UI.RawImage rawImage = ( targetComponent_ as RawImage );
		UnityEngine.Texture rawTexture = ( res as Texture );
		// A Sprite passed to a RawImage fails the Texture cast, so nothing changes.
		if( rawImage != null && rawTexture != null && rawImage.texture == null ) {
			rawImage.texture = rawTexture;
		}
	}

	// UnityEngine.UI.Image
	private void SwitchImageResource( UnityEngine.Object res )
	{
		UnityEngine.UI.Image image = ( targetComponent_ as Image );
		UnityEngine.Sprite sprite = ( res as Sprite );
		if( image != null && sprite != null && image.sprite == null ) {
			image.sprite = sprite;
		}
	}

	// UnityEngine.SpriteRenderer
	private void SwitchSpriteRendererResource( UnityEngine.Object res )
	{
		UnityEngine.SpriteRenderer renderer = ( targetComponent_ as SpriteRenderer );
		UnityEngine.Sprite sprite = ( res as Sprite );
		if( renderer != null && sprite != null && renderer.sprite == null ) {
			renderer.sprite = sprite;
		}
	}

	//----------------------------------------.
	// Resourceを元に切り替えをする(実態)
	private void SwitchResourceImpl( UnityEngine.Object res, UnityEngine.Component comp )
	{
		Type type = comp.GetType();
		// Lookup uses the exact runtime type, so a subclass of Image has no handler and is
		// skipped.
		if( !switchCallback_.ContainsKey( type ) ) {
			return;
		}

		targetComponent_ = comp;
		switchCallback_[ type ]( res );
	}
	#endregion

	#region publick methods.
	//---------------------------------------.
	// 初期化処理
	private void OnInitialize()
	{
		if( null == switchCallback_ ) {
			switchCallback_ = new Dictionary<Type, Action<UnityEngine.Object>>();
			// Supporting another component type needs a key here and a handler that reads
			// targetComponent_.
			switchCallback_.Add( typeof( RawImage ), SwitchRawImageResource );
			switchCallback_.Add( typeof( Image ), SwitchImageResource );
			switchCallback_.Add( typeof( SpriteRenderer ), SwitchSpriteRendererResource );
		}
	}

	// Resourceを元に切り替えをする
	public void OnSwitchResources( UnityEngine.Object res )
	{
		// res must not be null, since its name selects the target; with several entries of the
		// same name, only the first is used.
		TargetProperty target = FindTargetProperty( res.name );
		if( target == null ) {
			return;
		}

		for( int i = 0; i < target.componentList_.Count; ++i ) {
			SwitchResourceImpl( res, target.componentList_[ i ] );
		}
	}
	#endregion
}
