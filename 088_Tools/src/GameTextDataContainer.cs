/*
 * A reactive data container for GameText, read through its Property by the audio and text
 * components.
 */
namespace Tools
{
	public class GameTextDataContainer : ReactivePropertyDataContainer<GameText>
	{
	}
}
