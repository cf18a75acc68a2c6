/// <summary>
/// Game types, a colour set and editor/complete state as integer-backed enums.
/// </summary>
public enum GAME_TYPE
{
	SOUND=0,
	UNSOUND=1,
	ANSWER=2,
	INSANE=3,
}

enum enum_color_ji_mu
{
	blue=0,
	green=1,
	powder=2,
	qing=3,
	red=4,
	yellow=5,
}

enum enum_game_state
{
	editor=0,
	complete=1,
}
