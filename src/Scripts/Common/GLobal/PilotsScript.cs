/*
 * Shows one random child as the pilot on enable and spawns that pilot's dead scraps on disable.
 */
using UnityEngine;

public class PilotsScript : MonoBehaviour {
	public bool Randomize = true;
	int CharacterNum;

	void OnEnable()
	{
		if(Randomize)
			SetCharacter();
	}

	public void SetCharacter()
	{
		for(int i = 0; i < transform.childCount; i ++)
			transform.GetChild(i).gameObject.SetActive(false);

		// Needs at least one child, and each child's name must parse as an integer.
		GameObject character = transform.GetChild(Random.Range(0, transform.childCount)).gameObject;
		CharacterNum = int.Parse(character.name);
		character.SetActive(true);
	}
		void OnDisable()
		{
			PoolScrapsDynamic.SpawnScrapsWithForce(transform.position, "Dead_" + CharacterNum + "_1");
		}
}
