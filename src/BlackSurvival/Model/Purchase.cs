/*
 * Purchase outcome deserialized from JSON; packResult nests further Purchase objects, one for each
 * purchase inside a pack.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
	public class Purchase
	{
		[JsonProperty("ehc")]
		public bool enhanced;

		[JsonProperty("rlr")]
		public List<RouletteReward> rouletteRewards;

		[JsonProperty("spa")]
		public float spentAmount;

		[JsonProperty("cha")]
		public Character character;

		[JsonProperty("csk")]
		public List<CharacterSkin> characterSkins;

		/// <summary>
		/// This list is recursive, so a pack result can itself contain packs.
		/// </summary>
		[JsonProperty("prt")]
		public List<Purchase> packResult;
	}
}
