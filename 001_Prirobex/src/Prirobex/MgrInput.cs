/*
 * Turns single-touch input on iPhone and Android, and left-mouse input elsewhere, into one gesture
 * record per frame and hands it to registered listeners. Each OnUpdate resets the record's flags
 * and fills them from the touch or mouse path. It then calls the Down, Up, Drag and Flick
 * handlers, in that order, on every listener whose IsGestureProcess accepts the record. Positions
 * are sampled into a short list that the release step checks for a flick and then empties. Locking
 * skips all this and drops the tracked finger and the samples.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Prirobex
{
public class InputGesture
{
	Vector2			screenPosition_	= Vector2.zero;

	Vector2			deltaPosition_	= Vector2.zero;


	public InputGesture(){}


	/// <summary>
	/// 旧タッチ位置.
	/// </summary>
	/// <value>The old screen position.</value>
	public Vector2 OldScreenPosition
    {
        get; set;
    }

    /// <summary>
    /// タッチ位置.
    /// </summary>
    /// <value>The screen position.</value>
    public Vector2 ScreenPosition
    {
		// Each set moves the current value into OldScreenPosition, so setting once per frame makes
		// Old the previous frame's position.
		set
		{
			OldScreenPosition	= screenPosition_;

			screenPosition_		= value;
		}
		get
		{
			return screenPosition_ ;
		}
    }

    /// <summary>
    /// タッチ差分.
    /// </summary>
    /// <value>The delta position.</value>
	public Vector2 DeltaPosition
	{
		// Setting the delta also sets DragDir to its direction; a zero delta gives a zero
		// direction.
		set
		{
			deltaPosition_	= value;

			DragDir			= value.normalized;
		}
		get
		{
			return deltaPosition_ ;
		}
	}

	/// <summary>
	/// ダウンフラグ.
	/// </summary>
	/// <value><c>true</c> if is down; otherwise, <c>false</c>.</value>
	public bool IsDown { get; set; }

	/// <summary>
	/// アップフラグ.
	/// </summary>
	/// <value><c>true</c> if is up; otherwise, <c>false</c>.</value>
	public bool IsUp { get; set; }

	/// <summary>
	/// ドラッグフラグ.
	/// </summary>
	/// <value><c>true</c> if is drag; otherwise, <c>false</c>.</value>
	public bool IsDrag { get; set; }

	/// <summary>
	/// フリックフラグ.
	/// </summary>
	/// <value><c>true</c> if is flick; otherwise, <c>false</c>.</value>
	public bool IsFlick { get; set; }

	/// <summary>
	/// ドラッグ方向.
	/// </summary>
	/// <value>The drag dir.</value>
	public Vector2 DragDir { get; set; }


	/// <summary>
	/// フラグをリセットします.
	/// </summary>
	public void ResetFlag()
	{
		// Positions are kept, so OldScreenPosition still links to the previous frame after the
		// reset.
		IsDown	= false;
		IsUp	= false;
		IsDrag	= false;
		IsFlick	= false;

		DragDir	= Vector2.zero;
	}
}

public class MgrInput : MgrBase<MgrInput>
{
	public enum ButtonType
	{
		Fire1 = 0,
        Fire2 = (Fire1 + 1),
        Fire3 = (Fire2 + 1),
        Jump = (Fire3 + 1)
	}
	/// <summary>
	/// Because AddPosition adds first and then trims, the list holds at most 14 samples.
	/// </summary>
	const int		INPUT_POSITION_SAMPLING_MAX	= 15;
    
	const int		JUDGMENT_FRAME_INTERVAL		= 5;//しきい値判定におこなう間隔.
        

	List<Vector2>						inputPositionList_		= new List<Vector2>();

	InputGesture						inputGesture_			= new InputGesture();
	
	List<IInputGesture>					interfaceList_				= new List<IInputGesture>();
	

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static MgrInput Instance
	{
		get
		{
			if (instance_ == null)
				instance_ = CreateManagerInstance();

			return instance_;
		}
	}
	public static bool IsLock
	{
		get
		{
			return lock_;
		}
	}
	public static bool AnyKey
	{
		get
		{
			return UnityEngine.Input.anyKey;
		}
	}
	public static bool AnyKeyDown
	{
		get
		{
			return UnityEngine.Input.anyKeyDown;
		}
	}

	public static bool GetButton(ButtonType buttonType)
	{
		// The enum name is used as the Input Manager button name, so Fire1 queries the button
		// named "Fire1".
		if (UnityEngine.Input.GetButton(buttonType.ToString()))
		{
		    return true;
		}
	    return false;
	}

	public static bool GetButtonUp(ButtonType buttonType)
	{
        if (UnityEngine.Input.GetButtonUp(buttonType.ToString()))
        {
            return true;
        }
        return false;
	}

	public static bool GetButtonDown(ButtonType buttonType)
	{
        if (UnityEngine.Input.GetButtonDown(buttonType.ToString()))
        {
            return true;
        }
        return false;
	}

	public static bool MultiTouchEnabled
	{
		get
		{
			return UnityEngine.Input.multiTouchEnabled;
		}
		set
		{
			UnityEngine.Input.multiTouchEnabled = value;
		}
	}

	public static bool IsTouchPlatform()
    {
        // Only iPhone and Android count as touch platforms; every other platform takes the mouse
        // path.
        return Array.Exists(touchPlatforms, (platform) =>{ return Application.platform == platform;});
    }

    private static RuntimePlatform[] touchPlatforms = new RuntimePlatform[]{
        RuntimePlatform.IPhonePlayer,
        RuntimePlatform.Android
    };

	static int currentFingerId_ = -1;
	static bool lock_ = false;

    public static Touch GetSingleTouch(out int outFingerId)
    {
        // No touches: tracking is dropped, the out id is -1 and a default Touch is returned.
        if (UnityEngine.Input.touches.Length == 0)
        {
			currentFingerId_		= 
            outFingerId     		= -1;
            return new Touch();
		}

        // A tracked finger is followed by its id; a new finger is chosen only from touches in
        // their Began phase, so one already on screen is ignored. For example, with touches id 0
        // Moved and id 3 Began and nothing tracked, finger 3 is taken.
        if (0 <= currentFingerId_)
        {
            for (int i = 0; i < UnityEngine.Input.touches.Length; i++)
            {
                if (currentFingerId_ == UnityEngine.Input.touches[i].fingerId)
                {
                    outFingerId = currentFingerId_;
                    return Input.touches[i];
                }
            }
        }
		else
		{
			for (int i = 0; i < UnityEngine.Input.touches.Length; i++)
			{
				if (UnityEngine.Input.touches[i].phase == TouchPhase.Began)
				{
					outFingerId = currentFingerId_ = UnityEngine.Input.touches[i].fingerId;
					return Input.touches[i];
				}
			}
		}

        // Reached when the tracked finger is gone or no touch began this frame; tracking resets so
        // a later Began can be picked.
        currentFingerId_						= 
		outFingerId     						= -1;
        return new Touch();
    }

	public static void Lock()
	{
		lock_ = true;
	}

	public static void Unlock()
	{
		lock_ = false;
	}

	

	protected void AddPosition(Vector2 position)
	{
		// Adding to 14 samples makes 15, which removes the oldest and leaves 14.
		inputPositionList_.Add(position);
        
		//定数を超えたら先頭を消す.
		if (INPUT_POSITION_SAMPLING_MAX <= inputPositionList_.Count)
		{
			inputPositionList_.RemoveAt(0);
		}
	}

	/// <summary>
	/// Flick is set when the direction over the first 5 frames matches the last 5 frames (cosine
	/// above 0.9, roughly 25 degrees). Needs at least 6 samples and always clears the samples
	/// afterwards, also when there are fewer.
	/// </summary>
	protected void UpdateFlick(InputGesture inputGesture)
	{
		//フリックを検知するには、数フレームの情報がいる.
		if(inputPositionList_.Count < JUDGMENT_FRAME_INTERVAL + 1)
		{
			Debug.Log("inputPositionList_.Count < JUDGMENT_FRAME_INTERVAL + 1");
			inputPositionList_.Clear();
			return;
		}

		Vector2[] dirs	= new Vector2[2];
		int			index	= 0;

		//ドラッグ座標の最大数.
        int sampleCount = inputPositionList_.Count < INPUT_POSITION_SAMPLING_MAX ? 
            inputPositionList_.Count : INPUT_POSITION_SAMPLING_MAX;

        // With 14 samples current is 13 and prev is 8, comparing [4]-[0] with [13]-[8]; with 6
        // samples prev is 0 and the second span is [5]-[0].
        int current = sampleCount - 1;
        int prev = current - JUDGMENT_FRAME_INTERVAL;

		//ドラッグさせた方向.
		dirs[index++]		= inputPositionList_[4]			- inputPositionList_[0];
		dirs[index++]		= inputPositionList_[current]	- inputPositionList_[prev];

        //方向の一致判定.
        float dot = Vector2.Dot(dirs[0].normalized, dirs[1].normalized);
        Debug.SysLog("dot:" + dot);

        // A span with no movement normalizes to zero and gives a dot of 0, so a path that stood
        // still at either end is not a flick.
        if (0.9f < dot)
        {
			//フリック検知.
            inputGesture.IsFlick	= true;

            // The flick's DragDir is the whole path from first sample to last, not either compared
            // span.
            Vector2 vec				= inputPositionList_[inputPositionList_.Count - 1] -  inputPositionList_[0];
            vec.Normalize();
            inputGesture.DragDir	= vec;
        }

		//フリックの座標を初期化.
		inputPositionList_.Clear();
	}

	protected bool InputForSingleTouch(InputGesture inputGesture)
	{
		int fingerID;

        Touch t = GetSingleTouch(out fingerID); //タッチ！

        // Returning false makes UpdateInputGesture empty the samples, so a gap without a touch
        // starts a new path.
        if (fingerID < 0) // タッチがなければ終わり
        {
            return false;
        }

        //記録.
        inputGesture.ScreenPosition = t.position;

        AddPosition(t.position);

        //検知分岐.
        if (t.phase == TouchPhase.Began) //押したとき
        {
            inputGesture.IsDown = true;
            // Delta is zeroed on Began so the jump from the last touch's position is not reported
            // as movement.
            inputGesture.DeltaPosition = Vector2.zero;
        }
        else
        {
            // ScreenPosition was set once above, so OldScreenPosition is this finger's position in
            // the previous frame.
            inputGesture.DeltaPosition = inputGesture.ScreenPosition - inputGesture.OldScreenPosition;

            //ドラッグか、アップを検知.
            if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
			{
				inputGesture.IsDrag = true;
			}
			else if(t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended)
			{
				inputGesture.IsUp = true;
				
				//最初のドラック情報のみでフリック判定.
				UpdateFlick(inputGesture);
				
				//アップしたら保持しているFingerIDを廃棄.
				currentFingerId_ = -1;
			}
			else
			{
				Debug.LogError("unknown touch.phase:" + t.phase);
			}
        }
		

		return true;
	}

	protected bool InputForMouse(InputGesture inputGesture)
	{
		// Captured before any branch changes ScreenPosition, so all deltas this frame are measured
		// from last frame's position; z is 0, so the subtraction stays in the x-y plane.
		Vector3 lastPosition = new Vector3(inputGesture.ScreenPosition.x, inputGesture.ScreenPosition.y);
		
		//Press.
		if (Input.GetMouseButtonDown(0))
		{
			inputGesture.IsDown					= true;
			
			inputGesture.DeltaPosition			= Vector2.zero;
			
			inputGesture.ScreenPosition			= Input.mousePosition;
			
			AddPosition(Input.mousePosition);
		}

		//Up.
		if (Input.GetMouseButtonUp(0))
		{
			inputGesture.IsUp					= true;
			
			inputGesture.DeltaPosition			= Input.mousePosition - lastPosition;
			
			inputGesture.ScreenPosition			= Input.mousePosition;
			
			AddPosition(Input.mousePosition);
			
			//最初のドラック情報のみでフリック判定.
			UpdateFlick(inputGesture);
		}
		

		//Drag (the frame of the press is not one).
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			inputGesture.IsDrag					= true;
			
			inputGesture.DeltaPosition			= Input.mousePosition - lastPosition;
			
			inputGesture.ScreenPosition			= Input.mousePosition;
			
			AddPosition(Input.mousePosition);

			//ドラック方向.
			Vector2 dir							= inputGesture.ScreenPosition - inputGesture.OldScreenPosition;
			// ScreenPosition was just moved from lastPosition, so this is the delta's direction
			// again; a mouse held still gives zero.
			dir.Normalize();
			inputGesture.DragDir				= dir;
		}

		// Mouse input always counts as handled, so its samples are emptied only by UpdateFlick on
		// release.
		return true;
	}


	protected void UpdateInputGesture()
	{
		//フラグリセット.
		inputGesture_.ResetFlag();

		//value生成.
		bool result = IsTouchPlatform() ? 
                        InputForSingleTouch(inputGesture_) : 
                        InputForMouse(inputGesture_);

		if (!result)
		{
			inputPositionList_.Clear();	
			return;
		}

		//Down.
		if (inputGesture_.IsDown)
		{
			// One frame can raise several events, such as Up together with Flick; listeners get
			// them in the order Down, Up, Drag, Flick, and each call checks IsGestureProcess
			// again.
			interfaceList_.ForEach((gesture) =>{

                if(gesture.IsGestureProcess(inputGesture_))
                {
                    gesture.OnGestureDown(inputGesture_);
                }
			});
		}

		//Up.
		if (inputGesture_.IsUp)
		{
            interfaceList_.ForEach((gesture) =>{

                if(gesture.IsGestureProcess(inputGesture_))
                {
                    gesture.OnGestureUp(inputGesture_);
                }

            });
		}

		//Drag.
		if (inputGesture_.IsDrag)
		{
            interfaceList_.ForEach( (gesture) =>{

                if(gesture.IsGestureProcess(inputGesture_))
                {
                    gesture.OnGestureDrag(inputGesture_);
                }

            });
		}

		//Flick.
		if (inputGesture_.IsFlick)
		{
            interfaceList_.ForEach( (gesture) =>{

                if(gesture.IsGestureProcess(inputGesture_))
                {
                    gesture.OnGestureFlick(inputGesture_);
                }
            });
		}
	}

	protected override void OnUpdate()
	{
		if (lock_)
		{
			// While locked, the finger and samples are dropped every frame, so after Unlock a
			// touch must begin again and no flick spans the lock.
			currentFingerId_ = -1;
			inputPositionList_.Clear();
			return;
		}
		UpdateInputGesture();
	}

    /// <summary>
    /// Adds the gesture.
    /// </summary>
    /// <param name="gestureInterface">Gesture interface.</param>
	public void AddGesture(IInputGesture gestureInterface)
    {
        // Duplicates are not checked, so a listener added twice receives each event twice, and one
        // RemoveGesture removes only one entry.
        interfaceList_.Add(gestureInterface);
    }

    public void RemoveGesture(IInputGesture gestureInterface)
    {
        interfaceList_.Remove(gestureInterface);
    }
}
}
