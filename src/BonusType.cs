/*
 * Enumerates bonus kinds; None is the zero default, and Max, declared last, equals 17.
 */
using UnityEngine;

public enum BonusType
{
	None,
	Coins,
	Ammos,
	Shields,
	Owls,
	Wings,
	Armour,
	Potions,
	Collectible,
	QuestCollectible,
	DoubleCoins,
	DoubleScore,
	Magnet,
	Carpet,
	Chest,
	Crystal,
	BossKey,
	Max
}
