// Stand-in for the web-view plugin (WebViewObject): prints the pages it is asked to load and shows nothing.
using System;
using UnityEngine;

/// <summary>
/// A web view on its GameObject. Init keeps the callback that the page's messages would reach;
/// with no page behind it, the callback is never called.
/// </summary>
public class WebViewObject : MonoBehaviour
{
	Action<string> callback_;

	public void Init(Action<string> callback)
	{
		callback_ = callback;
		Console.WriteLine("[sdk] WebViewObject.Init " + name);
	}

	public void LoadURL(string url)
	{
		Console.WriteLine("[sdk] WebViewObject.LoadURL " + url);
	}
}
