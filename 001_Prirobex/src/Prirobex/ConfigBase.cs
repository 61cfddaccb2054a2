/*
 * Loads a settings script through MgrTextScript into a dictionary keyed by the hash code of each
 * line's tag, and returns typed values by key name. Each value is stored as an int, float, float[]
 * or string, depending on which parse succeeds first. Readers convert values with
 * ObjectUtility.TryParse or StringUtility.SplitCSV.
 */
using System.Collections.Generic;
using Prirobex;

namespace Prirobex
{
	/// <summary>
	/// コンフィグ.
	/// </summary>
	public class ConfigBase
	{
		/// <summary>
		/// Key names are never stored themselves; lookups hash them with string.GetHashCode, the
		/// same hash CreateDictionary applies to tags.
		/// </summary>
		public const string KEY_SKIP_SPEED = "skip-speed";
		public const string KEY_MESSAGE_SPEED = "message-speed";
		public const string KEY_SKIP_TIME = "skip-time";
		public const string KEY_AUTO_TIME = "auto-time";
		public const string KEY_LOG_SIZE = "log-max-size";


		/// <summary>
		/// パラメータ辞書.
		///  キー 要求文:value.
		/// </summary>
		protected Dictionary<int, object> param_ = null;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ConfigBase( string path )
		{
			param_ = new Dictionary<int, object>();
			// The file must be made current before GetLastContext can return its context, and it
			// is stopped again once its lines are parsed.
			MgrTextScript.Instance.SetCurrent( path );

			ScriptContext context = MgrTextScript.Instance.GetLastContext();
			param_ = CreateDictionary( context );

			MgrTextScript.Instance.Stop( path );
		}

		public static ConfigBase Instance
		{
			get
			{
				if( null == MgrTextScript.Instance )
				{
					return null;
				}
				return MgrTextScript.Instance.ConfigInstance;
			}
		}
		/// <summary>
		/// 色、位置、確認メッセージ、サウンド等.
		/// </summary>
		public static Dictionary<int, object> CreateDictionary( ScriptContext context )
		{
			Dictionary<int, object> dict = new Dictionary<int, object>();
			
			string tag = string.Empty;
			string line = string.Empty;
			for( int i = 0; i < context.GetLineLength(); i++ )
			{
				line = context.GetLine( i );

				tag = TextAssetAnalysis.GetTag( line );
				object valueInt 
					= TextAssetAnalysis.GetValue( line, "int" );
				// An int value takes precedence: if it is present but does not parse, the line is
				// skipped rather than tried as a float.
				if( valueInt != null )
				{
					int value = 0;
					if( int.TryParse( valueInt.ToString(), out value ) )
					{
						// Dictionary.Add throws on a repeated key, so each tag may appear only
						// once in the file.
						dict.Add( tag.GetHashCode(), value );
					}
					continue;
				}
				object valueFloat 
					= TextAssetAnalysis.GetValue( line, "float" );
				if( valueFloat != null )
				{
					float value = 0.0f;
					if( float.TryParse( valueFloat.ToString(), out value ) )
					{
						dict.Add( tag.GetHashCode(), value );
					}
					continue;
				}

				string valueString
					= TextAssetAnalysis.GetValue( line, 
					                              (string)null ) as string;
				float[] valueFloatArray = StringUtility.SplitCSV<float[]>( valueString ) as float[];
				// A string that splits into two or more floats is stored as float[]; otherwise the
				// string itself is stored.
				if( null != valueFloatArray && 1 < valueFloatArray.Length )
				{
					dict.Add( tag.GetHashCode(), valueFloatArray );
					continue;
				}
				dict.Add( tag.GetHashCode(), valueString );
			}
			return dict;
		}
		/// <summary>
		/// キーの有効性チェック.
		/// </summary>
		/// <returns><c>true</c>, if validate was ised, <c>false</c> otherwise.</returns>
		/// <param name="key">Key.</param>
		public virtual bool IsValidate( string key )
		{
			if( string.IsNullOrEmpty( key ) )
			{
				Debug.SysLogWarning( "IsValidate key:" + key + ", Invalid!!" );
				return false;
			}
			int validKey = key.GetHashCode();
			if( false == param_.ContainsKey( validKey ) )
			{
				Debug.SysLogWarning( "IsValidate key:" + key + ", Invalid!!" );
				return false;
			}
			return true;
		}
		/// <summary>
		/// 値の変換を試みる.
		/// </summary>
		/// <returns>The parse.</returns>
		/// <param name="key">Key.</param>
		public virtual T TryParse<T>( string key )
		{
			if( string.IsNullOrEmpty( key ) ||
			   false == param_.ContainsKey( key.GetHashCode() ) )
			{
				Debug.SysLogWarning( "TryParse key:" + key + ", Invalid!!" );
				// A missing key returns default(T), which is 0 for the float and int settings that
				// CommandTextManager reads.
				return default( T ); 
			}
			int validKey = key.GetHashCode();
			return (T)ObjectUtility.TryParse<T>( param_[ validKey ] );
		}
		/// <summary>
		/// 配列型の値取得.
		/// </summary>
		/// <returns>The array.</returns>
		/// <param name="readKey">Read key.</param>
		public T GetValueArray<T>( string readKey )
		{
			string valueArrayText = TryParse<string>( readKey );
			return (T)StringUtility.SplitCSV<T>( valueArrayText );
		}
	    /// <summary>
	    /// 最大行数を返す.
	    /// </summary>
	    public virtual int GetMessageLineMax()
	    {
	        // Overridable; CommandTextManager.LineMaxSize reads this whenever its own limit is 0.
	        return 3;
	    }

		public virtual void Destroy()
		{
			// たまにパージされないので.
			if( null != param_ )
			{
				param_.Clear();
			}
			param_ = null;
		}
	}
}
