/*
 * Base for mini-games whose subject is a CatAgent.
 */
using System;

namespace CatHotel.MiniGames
{
	[Serializable]
	public abstract class AbstractCatMiniGame : AbstractMiniGame<CatAgent>
	{
	}
}
