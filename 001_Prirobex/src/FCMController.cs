/*
 * Subscribes to Firebase Messaging token and message events, using a static flag so that repeated
 * RegistDeviceToken calls add the handlers only once; both handlers only log what they receive.
 */
using Firebase.Messaging;



public class FCMController {

	private static bool mIsRegist = false;



	public static void RegistDeviceToken() {

		if (mIsRegist == false) {

			FirebaseMessaging.TokenReceived += OnTokenReceived;

			FirebaseMessaging.MessageReceived += OnMessageReceived;

			mIsRegist = true;

		}

    }



    public static void OnTokenReceived(object sender, TokenReceivedEventArgs token) {

        UnityEngine.Debug.Log("Received Registration Token: " + token.Token);

    }



    public static void OnMessageReceived(object sender, MessageReceivedEventArgs e) {

		UnityEngine.Debug.Log("Received a new message from: " + e.Message.From);

	}

}
