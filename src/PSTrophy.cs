/*
 * Lists trophy identifiers with explicit integer values from 0 through 12.
 */
using UnityEngine;

public enum PSTrophy
{
	RouteUnknown = 0,
	RouteT = 1,
	RouteO = 2,
	RouteR = 3,
	RouteQ = 4,
	RouteU = 5,
	RouteE = 6,
	RouteL = 7,
	TenMinitesBeat = 8,
	TenHour = 9,
	HalfHourBeat = 10,
	OneHourBeat = 11,
	NoDamageBeat = 12,
}
