/// <summary>
/// 演出時間を管理するタイマー.
/// 分岐したい場合はIsNextをみて下さい.
/// </summary>
public class PlayerTimer
{
	private float playTime_ = 0f;
	private bool next_ = false;

	public PlayerTimer()
	{
		Clear();
	}

	/// <summary>
	/// nextTimeを超えた場合にtrue.
	/// </summary>
	public bool IsNext
	{
		get{ return next_; }
	}

	/// <summary>
	/// 経過時間の更新.
	/// </summary>
	/// <param name="nextTime">Next time.</param>
	/// <param name="time">Time.</param>
	public void UpdateTime( float nextTime, float time )
	{
		playTime_ += time;
		// next_ stays true once set, until Clear is called.
		if( nextTime <= playTime_ )
		{
			next_ = true;
		}
	}

	/// <summary>
	/// 経過時間をリセット.
	/// </summary>
	public void Clear()
	{
		playTime_ = 0f;
		next_ = false;
	}
}
