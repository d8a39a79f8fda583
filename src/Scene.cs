/// <summary>
/// Scene indices, as Global's SCENE_ constants.
/// </summary>
public enum Scene
{
	scn_player_sel = Global.SCENE_PLAYER_SELECTION,
	scn_level_sel = Global.SCENE_LEADERBOARD,
	scn_loading = Global.SCENE_LOADING,
	scn_challenge_select = Global.SCENE_CHALLENGE,
	scn_challenge_result = Global.SCENE_CHALLENGE_RESULT,
}
