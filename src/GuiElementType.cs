/// <summary>
/// Role of a GUI element that GuiListener reacts to when it is shown. NULL (0) means none.
/// </summary>
public enum GuiElementType
{
	NULL,
	LEVEL_FINISH
}
