/*
 * Defines four area kinds; Normal, as value zero, is the default.
 */
using LCVRKitFree;
using UnityEngine;

public enum AreaType
{
	Normal,
	Horse,
	Boat,
	Swim
}
