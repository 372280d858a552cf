/*
 * Phases of a button press; None comes first, so it is the default value.
 */
namespace ru.alvivex.multiplayer_cars.UI
{
	public enum ButtonState
	{
		None,
		PressedDown,
		Released,
		Held
	}
}
