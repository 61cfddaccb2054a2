using System;
using Prirobex;

/// <summary>
/// Command utility.
/// </summary>
public static class CommandUtility
{
	/// <summary>
	/// A包含B、大文字含む、小文字含む
	/// </summary>
	/// <returns><c>true</c>, if exist was ised, <c>false</c> otherwise.</returns>
	/// <param name="textA">Text a.</param>
	/// <param name="textB">Text b.</param>
	public static bool IsExist( string textA, string textB )
	{
		// Besides the exact text, only a full upper-case or full lower-case copy of textB is
		// matched, not other mixed cases.
		if( 0 <= textA.IndexOf( textB ) || 
			0 <= textA.IndexOf( textB.ToUpperInvariant() ) ||
		    0 <= textA.IndexOf( textB.ToLowerInvariant() ) )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// {}からintへの変換
	/// </summary>
	/// <param name="name">Name.</param>
	public static int NameToIndex( string name )
	{
		int index = -1;
		string indexName = name.Replace( "{", string.Empty );
		indexName = indexName.Replace( "}", string.Empty );
		// Any text that does not parse, such as "{a}", gives -1, the same as the failure value.
		if( int.TryParse( indexName, out index ) )
		{
			return index;
		}
		return -1;
	}
}
