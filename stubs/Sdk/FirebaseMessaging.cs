// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): holds the handlers it is given; no token or message ever arrives.
using System;

namespace Firebase.Messaging
{
	/// <summary>
	/// Push messages. Subscribing is printed; with no service behind it, neither event is raised.
	/// </summary>
	public static class FirebaseMessaging
	{
		static EventHandler<TokenReceivedEventArgs> tokenReceived_;
		static EventHandler<MessageReceivedEventArgs> messageReceived_;

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived {
			add { Console.WriteLine("[sdk] FirebaseMessaging.TokenReceived subscribed"); tokenReceived_ += value; }
			remove { tokenReceived_ -= value; }
		}

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived {
			add { Console.WriteLine("[sdk] FirebaseMessaging.MessageReceived subscribed"); messageReceived_ += value; }
			remove { messageReceived_ -= value; }
		}
	}

	/// <summary>
	/// The registration token handed to TokenReceived.
	/// </summary>
	public class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token) { Token = token; }

		public string Token { get; private set; }
	}

	/// <summary>
	/// The message handed to MessageReceived.
	/// </summary>
	public class MessageReceivedEventArgs : EventArgs
	{
		public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }

		public FirebaseMessage Message { get; private set; }
	}

	/// <summary>
	/// A push message; From names its sender.
	/// </summary>
	public class FirebaseMessage
	{
		public string From { get; set; }
	}
}
