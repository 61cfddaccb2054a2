/*
 * Uses the same layout as AppleTangle, with its own byte block, table and key; Data() passes the
 * three to the same helper on every call and returns the result.
 */
using System;


using System.Security.Cryptography;

using UnityEngine;






namespace UnityEngine.Purchasing.Security {
	public class GooglePlayTangle {

		/// <summary>
		/// Decoded from Base64 once, on first use of the class.
		/// </summary>
		private static byte[] data = System.Convert.FromBase64String("Ki4tL84xk5BVz93ijVS6teCw64ssaGPL/V0n/wugDe7m3lZtYjgYWgNkQkNcEE+LxIvaRw70yj+PBItuJZfzMUnR+eHMIUDMIBNKmkeTYoW4q4lH6VGR/E5JJEOcoc+u2TCyEo3Z0KXVzqJMD0SYn8tFDX+8I//RqxmauauWnZKxHdMdbJaampqem5gr4lWbVJ6c8fGtGvquqlLkM9wY5x3kGBbRoCtnz4sM6t1wkkTroeckRNXH/8zDk7ONwflhP3R4j5VtwnMzm1vXsP3EEO3oDQo4N9n/cf/0w3j9zrb9AHTbZT/XjNmG78v4OQwaGZqUm6sZmpGZGZqamwfGxkA8je0bjqo1gyQ23ZdjM0UwVCNBwYr5X8e43TY9y+0xNpmYmpua");

		private static int[] order = new int[] { 13,5,8,9,8,9,13,13,10,13,11,12,13,13,14 };

		private static int key = 155;

		

		public static byte[] Data() {

			return Obfuscator.DeObfuscate(data, order, key);

		}

	}

}
