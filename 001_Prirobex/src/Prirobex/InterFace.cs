/*
 * Declares the shared enums and contracts for this namespace: dialog, fade and screen-transition
 * kinds, and interfaces for block flags, serialization, network save and load, command handling,
 * gesture input and returning to the start scene. The interfaces hold no state, so implementers
 * supply all of the behavior.
 */
namespace Prirobex
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;

	/// <summary>
	/// Each value is a single bit, so kinds can be combined into a mask; for example, NETWORK |
	/// COMMON is 5.
	/// </summary>
	public enum DialogType
	{
		NETWORK		= ( 1 << 0 ),
		SYSTEM		= ( 1 << 1 ),
		COMMON		= ( 1 << 2 ),
	}

	public enum FadeType
	{
		/// <summary>
		/// Zero means no fade, so a default FadeType is INVALID.
		/// </summary>
		INVALID		= 0,
		FADEIN_UI	= 1,
		FADEOUT_UI	= 2,
		FADEIN		= 3,
		FADEOUT		= 4,
	}

	public interface IBlockApply
	{
		bool IsAvailableApply( List<Dictionary<string,object>> dictList );
	}

	public interface IBlockFlags
	{
		bool IsFlag( int number );
		void SetFlag( int number );
		void ClearFlag( int number );
	}

	public interface IBlockNetwork
	{
		/// <summary>
		/// Each send takes a callback that receives a result object and a response type, which is
		/// the same pair that the matching Receive method takes.
		/// </summary>
		void SendSave( object sendInfo, UnityAction<object, MgrHttpRequest.ResponseType> sendResult );
		void ReceiveSave( object value, MgrHttpRequest.ResponseType response );
		void SendLoad( object sendInfo, UnityAction<object, MgrHttpRequest.ResponseType> sendResult );
		void ReceiveLoad( object value, MgrHttpRequest.ResponseType response );
	}

	public interface IBlockProperty
	{
		string Serialize( object data );
		object Deserialize( string json );
	}

	public interface ICommandManager
	{
		void Release();
	}

	public interface ICommandPreload
	{
		void Preload( CommandElement element );
	}

	public interface ICommandReplacer
	{
		bool IsReplace( string currentLine );
		string[] Replaces( object element );
	}

	public interface IInputGesture
	{
		int Order
		{
			get;
		}

		bool IsGestureProcess( InputGesture inputGesture );
		void OnGestureDown( InputGesture inputGesture );
		void OnGestureUp( InputGesture inputGesture );
		void OnGestureDrag( InputGesture inputGesture );
		void OnGestureFlick( InputGesture inputGesture );
	}

	public enum ScreenTransitionType
	{
		/// <summary>
		/// None is zero and so matches no bit, while each other value is a distinct bit that can be
		/// combined.
		/// </summary>
		None	  = 0,
		FadeBlack = (1 << 0),
		FadeWhite = (1 << 1),
		Animation = (1 << 2),
	}

	public interface IReturnToStartScene
	{
		void ReturnToStartScene();
	}
}
