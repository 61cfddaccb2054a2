using System;
using UnityEngine;

namespace Prirobex
{
    public static class StringUtility
    {
        public static readonly string[] CSV_SPLIT_KEYS = { "," };
        public static readonly string[] LINE_FEED_CODE_SPLIT_KEYS = { "\r\n", "\r", "\n" };
        public const string REPLACE_LOCAL_PATH = "$EDITOR_LOCAL_DIR";

        /// <summary>
        /// CSV分割処理
        /// </summary>
        /// <returns>分割したデータ.</returns>
        /// <param name="text">対象の文字列</param>
        public static System.Object SplitCSV<T>( string text )
        {
            Type type = typeof( T );
            if( string.IsNullOrEmpty( text ) ) {
                return null;
            }

            string[] parse = text.Split( StringUtility.CSV_SPLIT_KEYS, StringSplitOptions.None );
            if( null == parse || 1 >= parse.Length ) {
                return null;
            }

            // Vector2
            if( type == typeof( Vector2 ) ) {
                var array = new float[ 2 ];
                System.Array.Clear( array, 0, array.Length );

                for( int i = 0; i < parse.Length; ++i ) {
                    if( array.Length <= i ) {
                        break;
                    }

                    if( !string.IsNullOrEmpty( parse[ i ] ) ) {
                        array[ i ] = ( float )ObjectUtility.TryParse<float>( parse[ i ].Trim() );
                    }
                }
                return new Vector2( array[ 0 ], array[ 1 ] );
            }

            // Vector3
            else if( type == typeof( Vector3 ) ) {
                var array = new float[ 3 ];
                System.Array.Clear( array, 0, array.Length );

                for( int i = 0; i < parse.Length; ++i ) {
                    if( array.Length <= i ) {
                        break;
                    }

                    if( !string.IsNullOrEmpty( parse[ i ] ) ) {
                        array[ i ] = ( float )ObjectUtility.TryParse<float>( parse[ i ].Trim() );
                    }
                }
                return new Vector3( array[ 0 ], array[ 1 ], array[ 2 ] );
            }

            // Vector4
            else if( type == typeof( Vector4 ) ) {
                var array = new float[ 4 ];
                System.Array.Clear( array, 0, array.Length );

                for( int i = 0; i < parse.Length; ++i ) {
                    if( array.Length <= i ) {
                        break;
                    }

                    if( !string.IsNullOrEmpty( parse[ i ] ) ) {
                        array[ i ] = ( float )ObjectUtility.TryParse<float>( parse[ i ].Trim() );
                    }
                }
                return new Vector4( array[ 0 ], array[ 1 ], array[ 2 ], array[ 3 ] );
            }

            // Rect
            else if( type == typeof( Rect ) ) {
                if( 4 <= parse.Length ) {
                    var array = new float[ 4 ];
                    System.Array.Clear( array, 0, array.Length );

                    for( int i = 0; i < parse.Length; ++i ) {
                        if( array.Length <= i ) {
                            break;
                        }

                        if( !string.IsNullOrEmpty( parse[ i ] ) ) {
                            array[ i ] = ( float )ObjectUtility.TryParse<float>( parse[ i ].Trim() );
                        }
                    }
                    return new Rect( array[ 0 ], array[ 1 ], array[ 2 ], array[ 3 ] );
                } else {
                    var array = new float[ 2 ];
                    System.Array.Clear( array, 0, array.Length );

                    for( int i = 0; i < parse.Length; ++i ) {
                        if( array.Length <= i ) {
                            break;
                        }

                        if( !string.IsNullOrEmpty( parse[ i ] ) ) {
                            array[ i ] = ( float )ObjectUtility.TryParse<float>( parse[ i ].Trim() );
                        }
                    }
                    return new Rect( Vector2.zero, new Vector2( array[ 0 ], array[ 1 ] ) );
                }
            }

            var data = new object[ parse.Length ];
            for( int i = 0; i < parse.Length; ++i ) {
                if( !string.IsNullOrEmpty( parse[ i ] ) ) {
                    data[ i ] = parse[ i ].Trim();
                }
            }
            return data;
        }

        /// <summary>
        /// ファイルパスにエディタ上の絶対パスを挿入(置換)する
        /// </summary>
        /// <param name="path">対象となるファイルパス</param>
        /// <returns>置換されたファイルパス</returns>
        public static string ReplaceLocalDir( this string path )
        {
            int findIndex = path.IndexOf( StringUtility.REPLACE_LOCAL_PATH );
            if( 0 <= findIndex ) {
                path = path.Replace( StringUtility.REPLACE_LOCAL_PATH , Application.dataPath.Replace( "/Assets", string.Empty ) );
            }
            return path;
        }

        /// <summary> プラットフォーム文字列の取得 </summary>
        public static string GetPlatformString()
        {
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
            return "Windows";
#elif UNITY_IOS || UNITY_IPHONE
            return "iOS";
#else
			return "Android";
#endif
        }

        /// <summary> 文字列末尾の改行を削除する </summary>
        public static string RemoveLastLineFeed( string text )
        {
            if( text.Length <= 0 ) {
                return text;
            }

            // 改行変換
            for( int i = 0; i < LINE_FEED_CODE_SPLIT_KEYS.Length; ++i ) {
                var splitKey = LINE_FEED_CODE_SPLIT_KEYS[ i ];
                var index = text.LastIndexOf( splitKey );
                if( 0 <= index && index == text.Length - splitKey.Length ) {
                    text = text.Substring( 0, text.Length - splitKey.Length );
                    // Only the last line feed goes.
                    break;
                }
            }

            return text;
        }
    }
}
