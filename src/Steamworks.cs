/*
 * Declares achievement identifiers numbered 0 to 12 beside an empty MonoBehaviour class.
 */
using UnityEngine;

public enum SteamAchievement
{
	ROUTE_UNKNOWN = 0,
	ROUTE_T = 1,
	ROUTE_O = 2,
	ROUTE_R = 3,
	ROUTE_Q = 4,
	ROUTE_U = 5,
	ROUTE_E = 6,
	ROUTE_L = 7,
	TEN_MINUTES_BEAT = 8,
	TEN_HOURS = 9,
	HALF_HOUR_BEAT = 10,
	ONE_HOUR_BEAT = 11,
	NO_DAMAGE_BEAT = 12,
}

public class Steamworks : MonoBehaviour 
{
}
