/*
 * Keeps named values under integer keys, each stored as a Token of name and value, and looks them
 * up by key, by name or by string value. Add never overwrites, so the first registration of a key
 * wins. The reverse lookups scan every entry and return 0 when nothing matches, so a result of 0
 * can also mean not found.
 */
using System;
using System.Collections.Generic;


namespace Prirobex
{
    public sealed class RegisterDictionary
    {
        /// <summary>
        /// 値の保持コンテナクラス
        /// </summary>
        public class Token
        {
            string name_ = string.Empty;            //!< 名前
            object value_;                          //!< 値

            /// <summary>コンストラクタ</summary>
            public Token( string enumName, object value )
            {
                name_   = enumName;
                value_  = value;
            }

            /// <summary>名前取得</summary>
            public string Name { get { return name_; } }
            /// <summary>値取得</summary>
            public object Value	{  get { return value_; } }
        };

        /// <summary>ディクショナリー</summary>
        Dictionary<int, object> dict_;

        /// <summary>コンストラクタ</summary>
        public RegisterDictionary()
        {
            dict_ = new Dictionary<int, object>();
        }

        /// <summary>与えられたキーが存在するかどうか</summary>
        public bool IsValidate( int key )
        {
            return dict_.ContainsKey( key );
        }

        /// <summary>要素追加</summary>
        public bool Add( int key, string enumName, object value )
        {
            // A duplicate key leaves the stored Token as it was and returns false.
            if( !dict_.ContainsKey( key ) ) {
                dict_.Add( key, new RegisterDictionary.Token( enumName, value ) ); 
                return true;
            }
            return false;
        }

        /// <summary>要素削除</summary>
        public bool Remove( int key )
        {
            if( dict_.ContainsKey( key ) ) {
                dict_.Remove( key );
                return true;
            }
            return false;
        }

        /// <summary>全要素削除</summary>
        public void RemoveAll()
        {
            if( 0 < dict_.Count ) {
                // Keys are copied to a list first because removing from a Dictionary while
                // enumerating it throws.
                foreach( var item in new List<int>( dict_.Keys ) ) {
                    Remove( item );
                }
            }
            dict_.Clear();
        }

        /// <summary>キャッシュをクリアする</summary>
        public void Clear()
        {
            dict_.Clear();
        }

        /// <summary>指定パスのキーを取得する</summary>
        public int GetKey( string findPath )
        {
            // An empty dictionary gives 0, the same value as a miss, so a caller cannot tell key 0
            // from not found.
            if( null == dict_ || 0 >= dict_.Count ) {
                return 0;
            }

            foreach( var item in dict_ ) {
                // Only string values can match; a Token holding any other value, or an empty
                // string, is skipped. Example: after Add(5, "Bg", "ui/bg"), GetKey("ui/bg")
                // returns 5 and GetKey("ui/bg2") returns 0.
                RegisterDictionary.Token token = ( item.Value as RegisterDictionary.Token );
                string path = ( token.Value as string );
                if( !string.IsNullOrEmpty( path ) &&
                    string.Equals( findPath, path )
                ) {
                    // When several entries share a value, the first one met in the dictionary's
                    // enumeration order wins.
                    return item.Key;
                }
            }

            return 0;
        }

        /// <summary>タグ名を整数に変換する</summary>
        public int NameToInt( string enumName )
        {
            if( null == dict_ || 0 >= dict_.Count ) {
                return 0;
            }
            
            foreach( var item in dict_ ) {
                RegisterDictionary.Token token = ( item.Value as RegisterDictionary.Token );

                // Names match exactly and case-sensitively: NameToInt("Bg") finds 5, but "bg"
                // gives 0.
                if( !string.IsNullOrEmpty( token.Name ) &&
                    string.Equals( enumName, token.Name )
                ) {
                    return item.Key;
                }
            }

            return 0;
        }

        /// <summary>キーから名前取得</summary>
        public string GetName( int key )
        {
            object ret = null;
            // A missing key gives null, as does a stored Token with a null name.
            if( null != dict_ && dict_.TryGetValue( key, out ret ) ) {
                RegisterDictionary.Token token = ( ret as RegisterDictionary.Token );
                if( null != token ) {
                    return token.Name;
                }
            }
            return null;
        }

        /// <summary>キーから値取得</summary>
        public object GetValue( int key )
        {
            object ret = null;
            // Null here means either a missing key or a stored null value.
            if( null != dict_ && dict_.TryGetValue( key, out ret ) ) {
                RegisterDictionary.Token token = ( ret as RegisterDictionary.Token );
                if( null != token ) {
                    return token.Value;
                }
            }
            return null;
        }
    }
}
