// Part of the plain stand-in of the Unity engine: the receipt security of in-app purchase (UnityEngine.Purchasing.Security).
using System;

namespace UnityEngine.Purchasing.Security
{
	/// <summary>Reads the hidden key data of the *Tangle classes. The stand-in decodes nothing.</summary>
	public static class Obfuscator
	{
		/// <summary>Returns an empty array: the hidden data stays hidden.</summary>
		public static byte[] DeObfuscate(byte[] data, int[] order, int key)
		{
			return new byte[0];
		}
	}

	/// <summary>One product of a validated receipt.</summary>
	public interface IPurchaseReceipt
	{
		/// <summary>The product (SKU) bought.</summary>
		string productID { get; }
		/// <summary>When it was bought.</summary>
		DateTime purchaseDate { get; }
		/// <summary>The store's transaction id.</summary>
		string transactionID { get; }
	}

	/// <summary>Thrown when a receipt does not pass validation.</summary>
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException() : base("The receipt was refused.")
		{
		}
	}

	/// <summary>Validates store receipts against the store keys. The stand-in refuses every receipt.</summary>
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		/// <summary>Always throws <see cref="IAPSecurityException"/>: no receipt is valid here.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException();
		}
	}
}
