/*
 * Enumerates game states; Play is the zero default, and Null, declared last, has value 31, so
 * inserting members renumbers later ones.
 */
using UnityEngine;

namespace DawnArenaType
{
	public enum GameState
	{
		Play,
		Die,
		Scores,
		Start,
		Quit,
		Pause,
		Restart,
		Hiscore,
		FrontEnd,
		Options,
		Augmented,
		AugmentedGame,
		PreAugmented,
		Legenda,
		StartGame,
		Intro,
		Resurrect,
		Record,
		ExitFrontend,
		Tutorial,
		Shop,
		Map,
		Tip,
		CardsShop,
		Collectibles,
		Chests,
		Daily,
		Results,
		Store,
		Death,
		ExitArea,
		Null
	}
}
