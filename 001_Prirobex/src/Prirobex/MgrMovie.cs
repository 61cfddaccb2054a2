/*
 * Plays a full-screen movie through Handheld.PlayFullScreenMovie inside a coroutine, keeping at
 * most one such coroutine because Play and Stop stop the running one first. IsPlaying is set when
 * the call returns true, stays set across two end-of-frame waits, and is cleared after them or by
 * Stop.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace Prirobex
{
public class MgrMovie : MgrBase <MgrMovie>
{
	/// <summary>
	/// Appended by the coroutine only to a name without an extension, which Play(string) already
	/// rejects.
	/// </summary>
	private const string MOVIE_EXTENSION = ".mp4";
	
	Coroutine					movieCoroutine_	= null;

	bool						isPlaying_		= false;

	int							priority_		= 0;

	bool						pause_			= false;


	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static MgrMovie Instance
	{
		get
		{
			if (instance_ == null)
				instance_ = CreateManagerInstance();
			
			return instance_;
		}
	}

	public int Priority
	{
		get
		{ 
			return priority_;
		}
		set
		{
			priority_ = value;
		}
	}

	public bool Pause
	{
		get
		{ 
			return pause_;
		}
		set
		{
			pause_ = value;
		}
	}

	public bool IsPlaying
	{
		get
		{ 
			return isPlaying_;
		}
	}
	
		
	
	protected IEnumerator PlayMovieCoroutine(string filename)
	{
		string filePath = filename;
		//拡張子が無ければ付与.
		string extension = Path.GetExtension(filePath);
        if (string.IsNullOrEmpty(extension))
        {
            filePath += MOVIE_EXTENSION;
		}

		Debug.SysLog("MgrMovie filePath:" + filePath);

		if (!string.IsNullOrEmpty(filePath))
		{
			Debug.SysLog("!string.IsNullOrEmpty(" + filePath + ")");

            // Only a true result sets isPlaying_; on false the coroutine ends and leaves the flag
            // as it was.
            if (Handheld.PlayFullScreenMovie(filePath,
		                                 Color.black, 
		                                 FullScreenMovieControlMode.Hidden, 
		                                 FullScreenMovieScalingMode.AspectFit))
		    {
		        Debug.SysLog("Handheld.PlayFullScreenMovie isPlaying_ = true");

		        //再生フラグ.
		        isPlaying_ = true;

				Debug.SysLog("Handheld.PlayFullScreenMovie WaitForEndOfFrame1 before");

		        yield return new WaitForEndOfFrame();

				Debug.SysLog("Handheld.PlayFullScreenMovie WaitForEndOfFrame1 after");

				Debug.SysLog("Handheld.PlayFullScreenMovie WaitForEndOfFrame2 before");

		        yield return new WaitForEndOfFrame();

				Debug.SysLog("Handheld.PlayFullScreenMovie WaitForEndOfFrame2 after");

		        //再生フラグ.
		        isPlaying_ = false;

		        Debug.SysLog("Handheld.PlayFullScreenMovie isPlaying_ = false");
		    }
		}
	}

	public bool Play(int id)
	{
		// The result of Play(string) is dropped, so this returns true even when the looked-up path
		// has no extension.
		Play(GetValue(id));
		
		return true;
	}

	/// <summary>
	/// 動画の再生.
	/// </summary>
	/// <returns><c>true</c>, if play was started, <c>false</c> otherwise.</returns>
	/// <param name="path">Path.</param>
	public bool Play(string path)
    {
		var extension = Path.GetExtension(path);
		if (string.IsNullOrEmpty(extension))
		{
			Debug.SysLogError("path:" + path + ", extension:" + extension);
			return false;
		}

		// Stopping the old coroutine first means only one playback coroutine exists at a time.
		if (movieCoroutine_ != null)
		{
			StopCoroutine(movieCoroutine_);
			movieCoroutine_ = null;
		}

		movieCoroutine_ = StartCoroutine(PlayMovieCoroutine(path));
        return true;
    }



	/// <summary>
	/// 動画の終了.
	/// </summary>
	public void Stop()
	{
		if (movieCoroutine_ != null)
		{
			StopCoroutine(movieCoroutine_);
			movieCoroutine_ = null;
		}
		// Cleared here because a stopped coroutine never reaches its own reset.
		isPlaying_ = false;
    }
}
}
