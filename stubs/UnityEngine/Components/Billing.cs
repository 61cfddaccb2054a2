// Part of the plain stand-in of the Unity engine: the Java side of billing that the Java bridge reaches, i.e. the in-app purchase plugin and the Unity player's current activity. It answers unpaid.
using System.Collections.Generic;

namespace UnityEngine
{
	//====================================================
	// The bridge's side
	//====================================================

	/// <summary>The C# side of a Java class or object that the Java bridge reaches in place of a Java machine.</summary>
	internal abstract class JavaStandIn
	{
		/// <summary>The Java class of the name, or null when the stand-in holds no such class.</summary>
		internal static JavaStandIn FindClass(string className)
		{
			switch (className) {
			case BillingStandIn.ClassName: return BillingStandIn.class_;
			case UnityPlayerStandIn.ClassName: return UnityPlayerStandIn.class_;
			}
			return null;
		}

		/// <summary>Calls the method with the arguments, or reads the field when args is null; false when there is no such member.</summary>
		internal abstract bool Reach(string member, object[] args, out object result);
	}

	//====================================================
	// The purchase plugin
	//====================================================

	/// <summary>
	/// The Java in-app purchase plugin. Setup names the object that gets the results; each result is
	/// sent to it by SendMessage once the frame of the call is over. Unpaid: the inventory check
	/// succeeds with nothing owned, a purchase fails and a consume fails. Only a test's own call
	/// (<see cref="SetBuyAnswer"/>) makes it hold a bought item.
	/// </summary>
	public static class BillingStandIn
	{
		internal const string ClassName = "jp.co.fantasi_sta.develop.inapppurchase.ConsumptionPurchase";

		/// <summary>An item of the store: its SKU, the signature and the receipt (JSON).</summary>
		private sealed class Item
		{
			internal string sku;
			internal string signature;
			internal string receipt;

			/// <summary>The plugin's message form: "sku;;;signature;;;receipt".</summary>
			internal string Message { get { return sku + ";;;" + signature + ";;;" + receipt; } }
		}

		/// <summary>The plugin's class: GetInstance hands out its one instance.</summary>
		private sealed class PluginClass : JavaStandIn
		{
			internal override bool Reach(string member, object[] args, out object result)
			{
				result = member == "GetInstance" && args != null ? new AndroidJavaObject(ClassName, instance_) : null;
				return result != null;
			}
		}

		/// <summary>The plugin's instance.</summary>
		private sealed class Plugin : JavaStandIn
		{
			internal override bool Reach(string member, object[] args, out object result)
			{
				result = null;
				if (args == null) {
					return false;
				}
				switch (member) {
				case "Setup": receiver_ = (string)args[0]; Post("SetupResult", "success"); return true;
				case "ClearSkus": skus_.Clear(); return true;
				case "AddSku": skus_.Add((string)args[0]); return true;
				case "CheckInventory": CheckInventory(); return true;
				case "Buy": Buy((string)args[0]); return true;
				case "Consum": Consum((string)args[0]); return true;
				// No purchase screen is ever opened here, so no activity result is the plugin's.
				case "onActivityResult": return true;
				}
				return false;
			}
		}

		internal static readonly JavaStandIn class_ = new PluginClass();
		private static readonly JavaStandIn instance_ = new Plugin();

		/// <summary>The name of the object that gets the results, given by Setup.</summary>
		private static string receiver_;
		/// <summary>The SKUs the next inventory check covers.</summary>
		private static readonly List<string> skus_ = new List<string>();
		/// <summary>The items owned and not consumed: only those a test let be bought.</summary>
		private static readonly List<Item> owned_ = new List<Item>();
		/// <summary>The purchases a test lets succeed, each once.</summary>
		private static readonly List<Item> buyAnswers_ = new List<Item>();

		//----------------------------------------------------
		// For tests
		//----------------------------------------------------

		/// <summary>For tests only: the next purchase of the SKU succeeds with this signature and receipt, and the item is then owned.</summary>
		public static void SetBuyAnswer(string sku, string signature, string receipt)
		{
			buyAnswers_.Add(new Item { sku = sku, signature = signature, receipt = receipt });
		}

		/// <summary>Back to unpaid, with no receiver: called when the engine resets.</summary>
		internal static void Reset()
		{
			receiver_ = null;
			skus_.Clear();
			owned_.Clear();
			buyAnswers_.Clear();
		}

		//----------------------------------------------------
		// The plugin's work
		//----------------------------------------------------

		/// <summary>Reports each owned item of the SKUs checked (InterruptionItem), then the check's success.</summary>
		private static void CheckInventory()
		{
			foreach (Item item in owned_) {
				if (skus_.Contains(item.sku)) {
					Post("InterruptionItem", item.Message);
				}
			}
			Post("CheckInventoryResult", "success");
		}

		/// <summary>Fails unless a test let this SKU be bought; then reports success and the signature and receipt.</summary>
		private static void Buy(string sku)
		{
			Item bought = buyAnswers_.Find(item => item.sku == sku);
			if (bought == null) {
				Post("BuyResult", "failure");
				return;
			}
			buyAnswers_.Remove(bought);
			owned_.Add(bought);
			Post("BuyResult", "success");
			Post("SignatureAndToken", bought.Message);
		}

		/// <summary>Consumes an owned item of the SKU; fails when none is owned.</summary>
		private static void Consum(string sku)
		{
			Item item = owned_.Find(owned => owned.sku == sku);
			if (item != null) {
				owned_.Remove(item);
			}
			Post("ConsumResult", item != null ? "success" : "failure");
		}

		/// <summary>Sends the result message to the receiver once the current frame is over, as the plugin's messages arrive.</summary>
		private static void Post(string methodName, string message)
		{
			string receiver = receiver_;
			EngineHost.AfterFrame(() => {
				GameObject go = GameObject.Find(receiver);
				if (go == null) {
					Debug.LogError("SendMessage: object " + receiver + " not found!");
					return;
				}
				go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
			});
		}
	}

	//====================================================
	// The Unity player's activity
	//====================================================

	/// <summary>
	/// The Unity player's class: currentActivity is the one activity, which takes a listener. No
	/// other activity is opened here, so the listener never gets an activity result.
	/// </summary>
	internal sealed class UnityPlayerStandIn : JavaStandIn
	{
		internal const string ClassName = "com.unity3d.player.UnityPlayer";

		/// <summary>The current activity.</summary>
		private sealed class Activity : JavaStandIn
		{
			internal override bool Reach(string member, object[] args, out object result)
			{
				result = null;
				return member == "setListener" && args != null && args.Length == 1 && args[0] is AndroidJavaProxy;
			}
		}

		internal static readonly JavaStandIn class_ = new UnityPlayerStandIn();
		private static readonly JavaStandIn activity_ = new Activity();

		internal override bool Reach(string member, object[] args, out object result)
		{
			result = member == "currentActivity" && args == null ? new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", activity_) : null;
			return result != null;
		}
	}
}
