/// <summary>
/// Kind of bomb. NULL (0) means none, so an unset inspector field has no type.
/// </summary>
public enum BombType
{
	NULL,
	BOMB,
	DYNAMITE,
	POWDER
}
