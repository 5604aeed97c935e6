// Stand-in for the console's trophy plug-in (Sony.NP), which cannot be had here; members that the
// game calls, plus what it keeps for a host to read: whether the pack is registered and the ids
// awarded, in order.
using System.Collections.Generic;
using UnityEngine;

namespace Sony.NP {
	public static class Main {
		/// <summary>
		/// Pumps nothing: there is no service to hear from.
		/// </summary>
		public static void Update() {
		}
	}

	public static class Trophies {
		/// <summary>True unless a host sets it false.</summary>
		public static bool TrophiesAreAvailable = true;
		public static bool PackRegistered;
		public static readonly List<int> Awarded = new List<int>();

		public static void RegisterTrophyPack() {
			PackRegistered = true;
		}

		public static void AwardTrophy(int id) {
			Awarded.Add(id);
			Debug.Log("Trophy awarded: " + id);
		}
	}
}
