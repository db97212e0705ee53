/*
 * Enumerates collectible kinds from Book at zero to CrystalRed at 24; inserting a member shifts
 * every later value.
 */
using UnityEngine;

public enum CollectibleType
{
	Book,
	Crown,
	Egg,
	Crystal,
	Lamp,
	Lantern,
	NeckLace,
	Ring,
	Glass,
	GoldenEgg,
	LionHead,
	OrdinaryLamp,
	OrdinaryBook,
	PotionBlue,
	RingGreen,
	RingRed,
	Serpent,
	AncientRuin,
	Bag,
	Bonsai,
	BookSkull,
	BroccaSkull,
	Cage,
	Chandel,
	CrystalRed
}
