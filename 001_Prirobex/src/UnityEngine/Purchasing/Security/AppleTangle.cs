/*
 * Stores a constant byte block, an int table and an int key, and exposes them only through Data().
 * Data() passes all three to a static helper and returns its output.
 */
using System;


using System.Security.Cryptography;

using UnityEngine;






namespace UnityEngine.Purchasing.Security {
	public class AppleTangle {

		/// <summary>
		/// Decoded from Base64 once, when the class is first used. A malformed string would throw
		/// at that point, as a TypeInitializationException wrapping a FormatException.
		/// </summary>
		private static byte[] data = System.Convert.FromBase64String("GRNXFBgZEx4DHhgZBFcYEVcCBBJCRUZDR0RBLWB6REJHRUdORUZDR/gE9hexbCx+WOXFjzM/hxdP6WKCBxsSVyUYGANXNDZHaWB6R0FHQ0V/XHF2cnJwdXZhaR8DAwcETVhYAK5BCLbwIq7Q7s5FNYyvogbpCdYlPq8B6ERjEtYA475adXR2d3bU9Xb1dndxfl3xP/GAFBNydkf2hUddcQMfGAUeAw5GYUdjcXQic3RkejYHvm4Fgip5oggo7IVSdM0i+DoqeoYTQlRiPGIuasTjgIHr6bgnzbYvJ1hH9rRxf1xxdnJycHV1R/bBbfbEFRsSVwQDFhkTFgUTVwMSBRoEVxb8bv6pjjwbgnDcVUd1n29Jjyd+pAUWFAMeFBJXBAMWAxIaEhkDBFlHcnd09XZ4d0f1dn119XZ2d5Pm3n7GRy+bLXNF+x/E+GqpEgSIECkSy+LpDXvTMPwso2FARLyzeDq5Yx6mMgloOxwn4Tb+swMVfGf0NvBE/fa3FEQAgE1wWyGcrXhWea3NBG44wlFHU3F0InN8ZGo2BwcbElc0EgUDXfE/8YB6dnZycndHFUZ8R35xdCJXGBFXAx8SVwMfEhlXFgcHGx4UFgMeER4UFgMSVxUOVxYZDlcHFgUDyYME7JmlE3i8DjhDr9VJjg+IHL8NR/V2AUd5cXQianh2dohzc3R1dmjmrGkwJ5xymikO81qcQdUgOyKbR/VzzEf1dNTXdHV2dXV2dUd6cX4Q+H/DV4C821tXGAfBSHZH+8A0uHF0Imp5c2FzY1ynHjDjAX6Jgxz6enF+XfE/8YB6dnZycnd09XZ2dyt/KUf1dmZxdCJqV3P1dn9H9XZzR8JN2oN4eXflfMZWYVkDokt6rBVhAABZFgcHGxJZFBgaWBYHBxsSFBZhR2NxdCJzdGR6NgcHGxJXJRgYA0RBLUcVRnxHfnF0InNxZHUiJEZkaPL08mzuSjBAhd7sN/lbo8bnZa9wmwpO9PwkV6RPs8bI7Th9HIhci9+rCVVCvVKirnihHKPVU1RmgNbbVxYZE1cUEgUDHhEeFBYDHhgZVwcINt/vjqa9EetTHGan1MyTbF20aEHuO1oPwJr77KuEAOyFAaUARzi2cUd4cXQiamR2dohzckd0dnaIR2oOVxYEBAIaEgRXFhQUEgcDFhkUEi7Qcn4LYDchZmkDpMD8VEww1KIYR2ZxdCJzfWR9NgcHGxJXPhkUWUZ46kqEXD5fbb+JucLOea4pa6G8Slc0Nkf1dlVHenF+XfE/8YB6dnZ2JRIbHhYZFBJXGBlXAx8eBFcUEgVbVxQSBQMeER4UFgMSVwcYGx4UDvdjXKceMOMBfomDHPpZN9GAMDoISlEQV/1EHYB69bipnNRYjiQdLBMHGxJXNBIFAx4RHhQWAx4YGVc2AhsSVz4ZFFlGUUdTcXQic3xkajYHwGzK5DVTZV2weGrBOuspFL8892BZN9GAMDoIfylHaHF0ImpUc29HYVOVnKbAB6h4MpZQvYYaD5qQwmBgHhEeFBYDHhgZVzYCAx8YBR4DDkbc1AblMCQitthYNsSPjJQHupHUO3NxZHUiJEZkR2ZxdCJzfWR9NgcHJ939oq2Ti6d+cEDHAgJW");

		/// <summary>
		/// Read only by Data(), which passes it to the helper unchanged.
		/// </summary>
		private static int[] order = new int[] { 43,7,55,6,35,58,27,34,58,19,20,37,42,16,46,46,26,18,25,57,20,34,41,39,50,28,46,43,34,30,47,33,39,36,42,58,49,51,54,45,42,48,47,47,52,57,48,48,54,52,57,56,58,54,59,58,59,59,59,59,60 };

		/// <summary>
		/// Read only by Data(), which passes it to the helper unchanged.
		/// </summary>
		private static int key = 119;

		

		/// <summary>
		/// Nothing is cached, so every call repeats the helper's work and builds a fresh result.
		/// </summary>
		public static byte[] Data() {

			return Obfuscator.DeObfuscate(data, order, key);

		}

	}

}
