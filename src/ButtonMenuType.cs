/// <summary>
/// Kind of side button menu; BOMBS is the bomb selection menu.
/// </summary>
public enum ButtonMenuType
{
	BOMBS
}
