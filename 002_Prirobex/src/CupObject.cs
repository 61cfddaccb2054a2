using UnityEngine;

/// <summary>
/// The viewer's drink on the table: one child object per drink, by the scene's drinkNumber (0 hot
/// coffee, 1 iced coffee, 2 milk tea).
/// </summary>
public class CupObject : MonoBehaviour
{
	public GameObject[] drinks;

	/// <summary>Shows the given drink only, or hides the cup.</summary>
	public void SetActive(bool value, int drink) {
		for (int i = 0; i < drinks.Length; ++i) {
			drinks[i].SetActive(value && i == drink);
		}
		gameObject.SetActive(value);
	}
}
