/*
 * On start, registers the trophy pack, then awards the route trophy set in the inspector plus any
 * time and no-damage trophies, read from static counters on CounterPanel and CubeMan. Every
 * register or award call first runs Main.Update and only reaches Trophies when trophies report
 * available.
 */
using UnityEngine;
using Sony.NP;

public class Achivement : MonoBehaviour {

	public PSTrophy routeAwardTrophy;
	public SteamAchievement steamAchievement;

	void Start () {
		PSTrophyRegisterPack();
		Debug.Log(routeAwardTrophy);
		PSTrophyAward(routeAwardTrophy);
		//counter panel realtime count part
		if (CounterPanel.CountTime < 600000) {
			Debug.Log("10M");
			PSTrophyAward(PSTrophy.TenMinitesBeat);
		}
		if (CounterPanel.CountTime < 1800000) {
			Debug.Log("30M");
			PSTrophyAward(PSTrophy.HalfHourBeat);
		}
		if (CounterPanel.CountTime < 3600000) {
			Debug.Log("60M");
			PSTrophyAward(PSTrophy.OneHourBeat);
		}
		if (CubeMan.DamageCount == 0) {
			Debug.Log("NO DAMAGE");
			PSTrophyAward(PSTrophy.NoDamageBeat);
		}
	}

	public static void PSTrophyRegisterPack(){
		Main.Update();
		if(PSTrophyAvailable()){
			Trophies.RegisterTrophyPack();
		}
	}

	public static void PSTrophyAward(PSTrophy trophy){
		Main.Update();
		if(PSTrophyAvailable()){
			Trophies.AwardTrophy((int)trophy);
		}
	}

	private static bool PSTrophyAvailable(){
		bool available = Trophies.TrophiesAreAvailable;
		Debug.Log("TrophiesAreAvailable:" + Trophies.TrophiesAreAvailable);
		return available;
	}
}
