/// <summary>
/// The screens the tutorial's second and third chapters run on, as scene indices.
/// </summary>
public enum Gamemode
{
	ATTRIB = Global.SCENE_PLAYER_SELECTION,	// attributes and gears of the fairy
	GEAR = Global.SCENE_LEADERBOARD,		// level selection, the hub
	SHOP = Global.SCENE_CHALLENGE,			// challenge selection with the consumables shop
	HUD = Global.SCENE_CHALLENGE_RESULT,
}
