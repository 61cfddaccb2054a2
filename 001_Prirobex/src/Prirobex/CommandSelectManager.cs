using System.Collections.Generic;
using UnityEngine.Events;

namespace Prirobex
{
	/// <summary>
	/// コマンド選択処理
	/// </summary>
	public class CommandSelectManager : ICommandManager
	{
		/// <summary>
		/// ToStringArray呼び出し型変換型.
		/// </summary>
		public delegate string[] ToStringArrayDelegater( CommandElement[] elementArray );
		/// <summary>
		/// 選択ボタンに設定するAction.
		/// </summary>
		private UnityAction[] selectedFuncArray_ = null;
		/// <summary>
		/// ToStringArray呼び出し型変換型.
		/// </summary>
		private ToStringArrayDelegater toStringArrayDelegater_ = null;
		/// <summary>
		/// 初期化済み要素配列リスト.
		/// </summary>
		private List<object> elementList_ = new List<object>();
		private string selected_ = string.Empty;
		/// <summary>
		/// Selected.
		/// </summary>
		private int selectedIndex_ = -1;
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public CommandSelectManager()
		{
			if( null == selectedFuncArray_ )
			{
				// Exactly three callbacks exist, so only choice indices 0 to 2 can ever be
				// selected; a fourth button has no action to bind.
				selectedFuncArray_
					= new UnityAction[]
					{ OnSelected0, OnSelected1, OnSelected2 };
			}
		}
		/// <summary>
		/// registDelegate登録用.
		/// 巡回型はICommandManagerで一律のため
		/// 一時null代入を認める.
		/// </summary>
		public ToStringArrayDelegater RegistDelegater
		{
			set{ toStringArrayDelegater_ = value; }
		}
		/// <summary>
		/// 選択済か？
		/// </summary>
		public bool IsSelected
		{
			// selectedIndex_ starts at -1 and is reset to -1 by Release, so any non-negative value
			// means a button was pressed since then.
			get{ return 0 <= selectedIndex_; }
		}
		/// <summary>
		/// validateとして確保した
		/// 文系の配列のどの部分を使って処理を切り替えるか.
		/// </summary>
		public string Selected
		{
			get{ return selected_; }
			set
			{ 
				Debug.SysLog( "selected_:" + selected_ + "-> value:" + value ); 
				selected_ = value; 
			}
		}
		/// <summary>
		/// UnityAction Index0で呼び出し.
		/// </summary>
		private void OnSelectedImpl( int index )
		{ 
			selectedIndex_ = index; 
			// 選択が済んだら配列する.
			CommandElement[] elementArray = GetElements();
			// The index is stored before this check, so IsSelected becomes true even when no
			// element exists at that index.
			if( selectedIndex_ < 0 || elementArray.Length <= selectedIndex_ )
			{
				Debug.LogErrorFormat( "selectedIndex_({0}) < 0 || elementArray.Length({1}) <= selectedIndex_({0})",
                                      selectedIndex_, elementArray.Length );
			}
			else
			{
				elementArray[ selectedIndex_ ].Apply();
			}

			// Elements are cleared after every press, valid or not, so a second press on the same
			// buttons finds an empty list and only logs an error.
			elementList_.Clear();
		}
		/// <summary>
		/// UnityAction Index0で呼び出し.
		/// </summary>
		private void OnSelected0()
		{
			OnSelectedImpl( 0 );
			Debug.SysLog( "OnSelected0" );
		}
		/// <summary>
		/// UnityAction Index1で呼び出し.
		/// </summary>
		private void OnSelected1()
		{
			OnSelectedImpl( 1 );
			Debug.SysLog( "OnSelected1" );
		}
		/// <summary>
		/// UnityAction Index2で呼び出し.
		/// </summary>
		private void OnSelected2()
		{
			OnSelectedImpl( 2 );
			Debug.SysLog( "OnSelected2" );
		}
		/// <summary>
		/// 要素を追加.
		/// </summary>
		/// <param name="element">Element.</param>
		public void Add( CommandElement element )
		{
			elementList_.Add( element );
		}
		/// <summary>
		/// 要素をオブジェクト型配列で貰う.
		/// </summary>
		/// <returns>The objects.</returns>
		public object[] GetObjects()
		{
			return elementList_.ToArray();
		}
		/// <summary>
		/// CommandListをElement型配列で貰う.
		/// </summary>
		/// <returns>The element array.</returns>
		public CommandElement[] GetElements()
		{
			// Entries that are not CommandElement become null here, and the Apply call above would
			// then throw.
			return elementList_.ConvertAll<CommandElement>( 
				delegate( object input ) { return input as CommandElement; }
			                                              ).ToArray();
		}
		/// <summary>
		/// sting型配列に変更する.
		/// </summary>
		/// <returns>The string array.</returns>
		/// <param name="elementArray">Element array.</param>
		public string[] ToStringArray( CommandElement[] elementArray )
		{
			string[] textArray = null;
			if( null != toStringArrayDelegater_ )
			{
				textArray = toStringArrayDelegater_( elementArray );
				// A delegate result that is null or empty falls through to the default conversion,
				// so a registered delegate cannot make the buttons blank.
				if( null != textArray && 0 < textArray.Length )
				{
					return textArray;
				}
			}

			textArray = new string[ elementArray.Length ];
			for( int i = 0; i < textArray.Length; i++ )
			{
				// Each element's value read with a null key is used as the button label; a
				// non-string value becomes a null label.
				textArray[ i ] = elementArray[ i ].GetValue( null ) as string;
			}

			return textArray;
		}

		/// <summary>
		/// GetFunctions to union.
		/// </summary>
		/// <returns>The functions.</returns>
		public UnityAction[] GetFunctions()
		{
			return selectedFuncArray_;
		}
		/// <summary>
		/// リセット.
		/// </summary>
		public void Reset()
		{
			Release();
		}
		/// <summary>
		/// 開放.
		/// </summary>
		public void Release()
		{
			elementList_.Clear();
			selected_ = string.Empty;
			selectedIndex_ = -1;
		}
	}
}
