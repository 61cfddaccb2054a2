/*
 * Builds a dictionary from a copy of another dictionary and prints its contents as readable text.
 * The constructor copies the source's keys and values into parallel arrays and adds each pair.
 * ToString takes the same snapshot and writes one line per pair between banner lines.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class DictionaryEx<TKey, TValue> : Dictionary<TKey, TValue>
{
	public	DictionaryEx(Dictionary<TKey, TValue> src) {

		TKey[] keyObjs = new TKey[src.Count];
		TValue[] valueObj = new TValue[src.Count];

		src.Keys.CopyTo(keyObjs, 0);
		src.Values.CopyTo(valueObj, 0);

		// Index i pairs each key with its own value because a Dictionary's Keys and Values
		// collections enumerate in the same order.
		for ( int i = 0 ; i < src.Count ; i++ ) {
			this.Add( keyObjs[i], valueObj[i] );
        }
    }

	public override 
	string
	ToString() {

		StringBuilder retval = new StringBuilder();
		retval.AppendLine(string.Empty);

		retval.AppendLine("------------ DictionaryEx Begin ---------------------");

		TKey[] keyObjs = new TKey[this.Count];
		TValue[] valObjs = new TValue[this.Count];

		this.Keys.CopyTo( keyObjs, 0 );
		this.Values.CopyTo( valObjs, 0 );

		string key = string.Empty;
		string val = string.Empty;

		for ( int i = 0 ; i < this.Count ; i++ ) {

			key = keyObjs[i].ToString();
			// A null value prints as the word null; keys need no check because a Dictionary
			// rejects null keys.
			val = valObjs[i] != null ? valObjs[i].ToString() : "null";

			retval.Append( "{key:" );
			retval.Append( key );
			retval.Append( "}, value:" );
			retval.Append( val );
			retval.Append( "}" );
			retval.AppendLine(string.Empty);
        }

		retval.AppendLine("------------ DictionaryEx End   ---------------------");

		return retval.ToString();
	}
}
