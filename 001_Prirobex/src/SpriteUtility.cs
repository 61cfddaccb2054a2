/*
 * Wraps a whole Texture2D in a Sprite covering its full size with a centered pivot.
 */
using UnityEngine;

public static class SpriteUtility
{
	public static Sprite Create( Texture2D tex2d )
	{
		Rect size = new Rect( 0.0f, 0.0f, tex2d.width, tex2d.height );
		Vector2 pivot = new Vector2( 0.5f, 0.5f );
		return UnityEngine.Sprite.Create( tex2d, size, pivot );
	}
}
