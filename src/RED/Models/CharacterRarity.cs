/*
 * Holds the rarity texts that Character.NumOfStar compares against its rarity column, case
 * included.
 */
using UnityEngine;

namespace RED.Models
{
	public class CharacterRarity
	{

		public const string Common = "Common";
		public const string Rare = "Rare";
		public const string Legendary = "Legendary";

		public CharacterRarity()
		{
		}

	}

}
