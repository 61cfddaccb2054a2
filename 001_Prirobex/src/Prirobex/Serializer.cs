/*
 * Turns JSON text that may hold // line comments into a list of dictionaries, and a list of
 * dictionaries back into JSON, both through MiniJSON.Json. Comments are cut line by line first;
 * the kept lines are then joined with no separator and parsed. Only the object elements of a
 * top-level array are kept.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Prirobex
{
	public class Serializer
	{
		private static string RemoveCommentLines( string text )
		{
			string[] lines = text.Split( StringUtility.LINE_FEED_CODE_SPLIT_KEYS, StringSplitOptions.None );

			List<string> list = new List<string>();
			int index = 0;
			string str = string.Empty;

			for( int i = 0; i < lines.Length; ++i ) {
				// The comment's "//" is the first one outside a string value.
				index = Regex.Match( lines[ i ], "^(?:[^\"/]|\"(?:\\\\.|[^\"\\\\])*\"|/(?!/))*//" ).Length - 2;
				if( index < 0 ) {
					list.Add( lines[ i ] );
					continue;
				} else if( 0 == index ) {
					continue;
				}

				// 行コメントから後ろを削除する
				str = lines[ i ].Substring( 0, index );

				string trimText = str.Trim();
				// Code left with only whitespace before the comment is dropped too.
				if( string.IsNullOrEmpty( trimText ) ) {
					continue;
				}

				list.Add( str );
			}

			string ret = string.Join( string.Empty, list.ToArray() );
			Debug.SysLog( "text:" + text + " -> ret:" + ret );
			return ret;
		}

		/// <summary>
		/// JSONファイルのデータ変換
		/// </summary>
		/// <returns>辞書配列.</returns>
		/// <param name="jsonText">Json text.</param>
		public static List<Dictionary<string, object>> ConvertJsonToData( string jsonText )
		{
			if( string.IsNullOrEmpty( jsonText ) ) {
				Debug.SysLog( "string.IsNullOrEmpty(jsonText) = true, Error!!" );
				return null;
			}

			// コメントが消える
			jsonText = RemoveCommentLines( jsonText );

			// A root that is not an array, such as a single object, gives null here.
			List<object> deserialize = MiniJSON.Json.Deserialize( jsonText ) as List<object>;
			if( null == deserialize ) {
				Debug.SysLog( "deserialize = null, Error!!" );
				return null;
			}

			List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();

			/// 配列で取得
			for( int i = 0; i < deserialize.Count; ++i ) {
				// Elements that are not objects, such as numbers, are skipped without a log.
				var item = deserialize[ i ] as Dictionary<string, object>;
				if( null == item ) {
					continue;
				}
				data.Add( item );
			}

			return data;
		}

		/// <summary>
		/// 辞書配列からjsonの文字列に変換
		/// </summary>
		/// <returns>Json形式の文字列</returns>
		/// <param name="data">辞書配列.</param>
		public static string ConvertDataToJson( List<Dictionary<string, object>> data )
		{
			if( null == data ) {
				Debug.SysLog( "data = null, Error!!" );
				return string.Empty;
			}

			string json = MiniJSON.Json.Serialize( data );
			Debug.SysLog( "json:" + json );
			return json;
		}
	}
}
