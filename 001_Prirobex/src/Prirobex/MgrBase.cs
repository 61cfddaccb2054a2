/*
 * Generic singleton base for MonoBehaviour managers. instance_ and the other statics are separate
 * for each closed type, so MgrCamera and MgrDialog never share them. An instance is made either by
 * loading a prefab from Resources under MgrRoot.MANAGER_PATH and attaching it to the manager root,
 * or by taking the component from a shared "MgrCommon" object. Awake creates or clears a registry
 * that maps enum values to names and objects, hooks the log callback once per type, and then calls
 * the OnInitialize hook. The other Unity callbacks forward to the virtual hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prirobex
{
	//=========================================
	// クラス定義
	//=========================================
	public class MgrBase<T> : MonoBehaviour where T : MonoBehaviour
	{
		//=========================================
		// 変数宣言
		//=========================================
		protected static T instance_;

		/// <summary>
		/// Static in each closed generic type of MgrBase, so each manager type has its own copy.
		/// </summary>
		private static GameObject commonObject_ = null;

		// Debug
		private static Application.LogCallback receiveFunction_;

		//==========================================================
		// 	外部からの参照させたくない為、宣言して一度Mgrは削除する
		//==========================================================
		private bool requestDestroy_;

		/// <summary>
		/// Created in Awake and set to null in OnDestroy, which is why every registry method checks
		/// it for null first.
		/// </summary>
		protected RegisterDictionary registerDict_;

		//=========================================
		// Getter / Setter
		//=========================================
		public static T NullOrInstance
		{
			get {
				// Unlike the subclasses' Instance getters, this never creates the manager.
				return instance_;
			}
		}

		//=====================================================
		// Commonではなく、特定の共通クラスを呼び出したい場合
		//=====================================================
		private static GameObject CommonObject {
			get {
				// The cached object is reused until it is set to null, so the search below runs
				// only while nothing is cached.
				if ( commonObject_ != null ) {
					return commonObject_;
				}

				// ManagerRootにMgrCommonがあるかを探す。
				// 設定してあるのならば、それを返す。
				bool createInstanceFlag = true;
				var root = MgrRoot.ManagerRootObject;
				for ( int i = 0; i < root.transform.childCount; i++ ) {
					var trans = root.transform.GetChild( i );
					// The first child, in child order, whose name contains "MgrCommon" anywhere is
					// used.
					if ( 0 <= trans.gameObject.name.IndexOf( "MgrCommon" ) ) {
						commonObject_ = trans.gameObject;
						createInstanceFlag = false;
						break;
					}
				}
				// ヒットしなかった場合はアタッチしてリターン
				if ( createInstanceFlag ) {
					var resObject = Resources.Load( MgrRoot.MANAGER_PATH + "MgrCommon" ) as GameObject;
					if ( null == resObject ) {
						// A missing prefab leaves commonObject_ null, so the next access searches
						// and loads again.
						return null;
					}

					// Resourcesから該当prefabをコピーしアタッチする。
					commonObject_ = GameObjectUtility.CreateInstance( resObject, MgrRoot.ManagerRootObject );
				}
				return commonObject_;
			}

			set {
				commonObject_ = value;
			}
		}

		//=========================================
		// パブリック関数定義
		//=========================================
		public virtual T IsValidate() {
			// Returns the static instance_, not necessarily this object.
			return ( true == IsUsedInstance() ) ? instance_ : null;
		}

		public virtual bool IsUsedInstance() {
			// いずれDestroyされるものである場合、NULLを返し
			// 無いI/Fと変わらないように見せる
			if ( true == requestDestroy_ ) {
				// Nothing in this class clears the flag once SetDestroyFlag has set it.
				return false;
			}

			return true;
		}

		public void SetDestroyFlag() {
			requestDestroy_ = true;
		}

		//============================================================
		// 自身のList（MgrNetへのI/F）
		//============================================================
		public virtual void Regist( Enum[] enumTypes, object[] values ) {
			// A length mismatch rejects the whole batch, so nothing is registered.
			if ( enumTypes.Length != values.Length ) {
				Debug.SysLogWarning( string.Format( "Regist enumTypes.Length:{0} != values.Length:{1}, Error!!",
					enumTypes.Length,
					values.Length ) );
				return;
			}

			if ( null != registerDict_ ) {
				for ( int i = 0; i < enumTypes.Length; i++ ) {
					// Failures of single entries are logged by the inner Regist but are not
					// reported to the caller.
					Regist( enumTypes[ i ], values[ i ] );
				}
			}
		}

		public virtual bool Regist( Enum enumType, object value ) {
			if ( null != registerDict_ ) {
				var key = EnumToInt( enumType );

				//0が登録できない。だがKeyが0しかなく、登録できないと面倒になりそうな為（key == 0）ね。
				if ( (0 <= key) && (null != value) ) {
					var name = enumType.ToString();

					// Addで追加トライ。成功したときにTrueに遷移する。
					if ( true == registerDict_.Add( key, name, value ) ) {
						return true;
					} else {
						Debug.SysLogError( string.Format( "Regist Already id:{0}, name:{1}, value:{2}", key, name, value ) );
					}
				}
			}

			return false;
		}

		public virtual void Unregist( Enum key ) {
			var id = EnumToInt( key );

			if ( null != registerDict_ && registerDict_.IsValidate( id ) ) {
				registerDict_.Remove( id );
			}
		}

		public virtual void UnregistAll() {
			if ( null != registerDict_ ) {
				registerDict_.RemoveAll();
			}
		}

		//============================================================
		// RegisterDictionaryへのI/F
		//============================================================
		public string GetValue( int key ) {
			if ( null != registerDict_ && registerDict_.IsValidate( key ) ) {
				// A missing key gives string.Empty, while a stored value that is not a string
				// gives null because of the as cast.
				return registerDict_.GetValue( key ) as string;
			}

			return string.Empty;
		}

		//Pathから探す
		public int GetKey( string path ) {
			if ( null != registerDict_ ) {
				return registerDict_.GetKey( path );
			}

			return 0;
		}

		public int EnumNameToInt( string enumName ) {
			if ( null != registerDict_ ) {
				return registerDict_.NameToInt( enumName );
			}

			return 0;
		}

		/// <summary>
		/// Finds the enum's name in GetNames and takes the value at the same index in GetValues,
		/// since both arrays are in the same order. For example, for enum { A = 5, B = 7 }, B is
		/// found at index 1 and values[1] is 7.
		/// </summary>
		private int EnumToInt( Enum enumType ) {
			var enumName = enumType.ToString();
			var names = Enum.GetNames( enumType.GetType() );
			var values = Enum.GetValues( enumType.GetType() );

			int index = Array.FindIndex<string>( names, match => match == enumName );

			if ( 0 <= index && index < values.Length ) {
				return (int)values.GetValue( index );
			}

			// 探す場所の共有レンジからは特定できない
			Debug.SysLogError( "enumType:" + enumType + ", enumName:" + enumName + ", index:" + index );
			return -1;
		}

		//=========================================
		// インスタンス生成
		//=========================================
		protected static T CreateManagerInstance( string name ) {
			if ( string.IsNullOrEmpty( name ) ) {
				return (T)null;
			}

			// With MANAGER_PATH set to "Manager/" and the name "MgrCamera", the path loaded is
			// "Manager/MgrCamera".
			var resObject = Resources.Load( MgrRoot.MANAGER_PATH + name ) as GameObject;

			if ( null == resObject ) {// MgrMainに引っかかりがありえる処理
				return (T)null;
			}

			var gameObj = GameObjectUtility.CreateInstance( resObject, MgrRoot.ManagerRootObject );

			if ( null != gameObj ) {
				// The whole instantiated hierarchy is searched, so the component may sit on a
				// child object.
				var component = gameObj.GetComponentInChildren<T>();

				if ( null == component ) {
					Debug.SysLogError( "Instance GetComponentInChildren null Error, name:" + name );
				}
				// The component is returned even when it is null, after the error has been logged.
				return component;
			} else {
				Debug.SysLogError( "Instance null Error, name:" + name );
			}

			return (T)null;
		}

		protected static T AddManagerInstance( GameObject targetObject ) {
			// An existing component is reused, so calling this again never adds a second one.
			var component = targetObject.GetComponent<T>();

			if ( null == component ) {
				component = targetObject.AddComponent<T>();
			}

			return component;
		}

		protected static T CreateManagerInstance() {
			if ( CommonObject != null ) {
				// Only the common object's root is searched here, unlike the named overload, which
				// also searches children.
				var component = CommonObject.GetComponent<T>();

				if ( null == component ) {
					Debug.SysLogError( "Instance GetComponentInChildren null Error" );
				}
				return component;
			} else {
				Debug.SysLogError( "Instance null Error!!" );
			}

			return (T)null;
		}

		//=========================================
		// 基底クラスの定義関数
		//=========================================
		protected void Awake() {
			// receiveFunction_ is static for each manager type, so only the first instance of that
			// type to Awake hooks the log. The handler stays bound to that instance until
			// OnApplicationQuit.
			if ( null == receiveFunction_ ) {
				receiveFunction_ = new Application.LogCallback( this.LogHandle );
				Application.logMessageReceivedThreaded += receiveFunction_;
			}
			if ( null == registerDict_ ) {
				registerDict_ = new RegisterDictionary();
			}
			// The dictionary is cleared before OnInitialize, so registrations made there start
			// from an empty registry.
			registerDict_.Clear();
			OnInitialize();
		}

		protected void Start() {
			OnStart();
		}

		protected void Update() {
			OnUpdate();
		}

		protected void OnDestroy() {
			OnFinalize();
			// The registry is dropped only after OnFinalize, so subclasses can still use it during
			// finalization.
			registerDict_ = null;
		}

		//=====================
		// 継承クラスの定義（override）
		//=====================
		protected virtual void OnInitialize() {}

		protected virtual void OnStart() {}

		protected virtual void OnUpdate() {}

		protected virtual void OnFinalize() {}

		protected virtual void Reset() {}

		protected virtual void OnApplicationQuit() {
			if ( null != receiveFunction_ ) {
				Application.logMessageReceivedThreaded -= receiveFunction_;
				receiveFunction_ = null;
			}
		}

		//=====================
		// Updateの処理をしなくする場合はこれを呼ぶとOFFにできる。
		//=====================
		protected void EnableUpdate( bool enable ) {
			// Disabling the behaviour stops Unity from calling Update, and with it OnUpdate.
			enabled = enable;
		}

		//=========================================
		// デバッグ用ログの表示
		//=========================================
		// デバッグ用ログの表示
		private void LogHandle( string condition, string stackTrace, LogType type ) {
			// Each Unity log message is passed on to Debug by its type. Assert and Exception both
			// go to Debug.Assert(false, ...).
			if ( LogType.Assert == type ) {
				//Assertはメッセージボックスが表示され、ゲームの進行が停止する
				Debug.Assert( false, string.Format( "Assert:{0},{1}", condition, stackTrace ) );
			} else if ( LogType.Error == type ) {
				Debug.SysLogError( string.Format( "Error:{0},{1}", condition, stackTrace ) );
			} else if ( LogType.Exception == type ) {
				//Exceptionはメッセージボックスが表示され、ゲームの進行が停止する
				Debug.Assert( false, string.Format( "Exception:{0},{1}", condition, stackTrace ) );
			} else if ( LogType.Warning == type ) {
				Debug.SysLogWarning( string.Format( "Warning:{0},{1}", condition, stackTrace ) );
			} else {
				Debug.SysLog( condition );
			}
		}
	}
}
