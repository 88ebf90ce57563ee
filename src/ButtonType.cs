/// <summary>
/// What a GUI button does; the input listeners switch on it. NULL (0) is a button with no action.
/// </summary>
public enum ButtonType
{
	NULL,
	BOMB,
	DYNAMITE,
	POWDER,
	BOOM,
	PLAY,
	PAUSE,
	PAUSE_OPTION,
	RESTART,
	NEXT_LEVEL,
	SELECT_SEASON,
	SELECT_LEVEL,
	BACK,
	MEET_OUT,
	MENU_OPTION,
	SOUND_VOLUME,
	MUSIC_VOLUME,
	CREDITS_INFO,
	ACHIEVEMENTS,
	LEADERBOARDS,
	RESET_GAME,
	YES,
	NO,
	GET_FULL,
	JALNOLIA_LINK,
	AD,
	SHARE_FACEBOOK,
	SHARE_TWITTER,
	SHARE_VK
}
