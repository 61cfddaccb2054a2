/// <summary>
/// Values of SaveBlock.TextWindowPosition: indices of the title config's subtitle toggles and of
/// TextWindow.positions.
/// </summary>
public enum TEXT_WINDOW_POS
{
	BRIGHT = 0,
}
