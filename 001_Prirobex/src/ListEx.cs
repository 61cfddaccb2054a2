/*
 * Builds a list by copying a source list or array, and prints each item with its index between
 * banner lines.
 */
using System.Collections.Generic;

public class ListEx<T> : List<T>
{
	public	ListEx(List<T> src)
	{
		for (int i = 0; i < src.Count; i++)
		{
			this.Add(src[i]);
		}
	}
	public	ListEx(T[] array) 
	{
		// AddRange throws on a null array, so a null argument fails here.
		this.AddRange( array );
	}

	public override string
	ToString()
	{
		System.Text.StringBuilder retval = new System.Text.StringBuilder();
		retval.AppendLine(string.Empty);

		retval.AppendLine("------------ ListEx Begin ---------------------");

		T[] objs = new T[Count];
		this.CopyTo( objs, 0 );

		for ( int i = 0 ; i < this.Count ; i++ ) {
			// The output format is [0]:{item}, and a null item prints empty.
			retval.AppendLine( "[" + i + "]:{" + objs[i] + "}" );
		}

		retval.AppendLine("------------ ListEx End   ---------------------");

		return retval.ToString();
	}
}
