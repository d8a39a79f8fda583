// The tutorial: chapters started by the scene engines, paged dialogs, the screens' buttons
// ending click stages, stages waiting for their scene, uploads, and the tutorial flags.
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static string Words() { return ResidentPrefabs.getInstance().HUD_TUTORIAL_WORDS.text; }
	static int Scene() { return Global.getInstance().CurrentScene; }

	// The shown page is the start of the stage's text.
	static void Shows(string key)
	{
		// Words() is the expected prefix, and any string starts with "". Without this check, an
		// empty page would pass.
		Assert.NotEqual("", Words());
		Assert.StartsWith(Words(), Locale.getString(key));
	}

	// A signed-in game at level selection, chapter 1 running (the stand-in's new player has every chapter open).
	static Game Start()
	{
		var g = new Game();
		// Sixty frames give quick start time to reach level selection and start chapter 1.
		g.Run("send SceneEngine_MainMenu onQuickStart", "frames 60");
		return g;
	}

	// Pages the running dialog to its end, as the player taps it, then lets the next stage start.
	static void Page(Game g)
	{
		Assert.NotEqual("", Words());
		// Taps until the text clears, capped at 20 taps so a stuck dialog fails the test instead
		// of looping forever.
		for (int i = 0; i < 20 && Words() != ""; i++) g.Run("send TutorialMgr onClickDialog");
		Assert.Equal("", Words());
		// One frame lets the next stage start after the dialog closes.
		g.Run("frames 1");
	}

	// Runs until the scene is reached (a play lasts until the player dies).
	static void Reach(Game g, int scene)
	{
		// Waits up to 300 × 30 = 9000 frames, enough for a whole play to end.
		for (int i = 0; i < 300 && Scene() != scene; i++) g.Run("frames 30");
		Assert.Equal(scene, Scene());
	}

	static void Go(Game g, string click, int scene)
	{
		g.Run(click);
		Reach(g, scene);
		// The extra frame lets a stage waiting on this scene start before the test asserts.
		g.Run("frames 1");
	}

	static void AssertArrowOn(UIPanel panel)
	{
		TutorialMgr tm = TutorialMgr.getInstance();
		Assert.True(tm.TUTORIAL_ARROW.activeSelf);
		// A focused button's panel is raised to FOCUS_PANEL_DEPTH. The arrow's tween starts 100
		// units above that panel.
		Assert.Equal(TutorialMgr.FOCUS_PANEL_DEPTH, panel.depth);
		Assert.Equal(panel.cachedTransform.localPosition.y + 100f, tm.TUTORIAL_TWEEN_POSITION.from.y);
	}

	[Fact]
	public void Chapter1RunsThroughTheScreensToItsUploadAndChapter2Starts()
	{
		using (var g = Start()) {
			TutorialMgr tm = TutorialMgr.getInstance();
			Assert.Equal(Global.SCENE_LEADERBOARD, Scene());
			Shows("TUT_SUITE_1_STAGE_1");
			// Chapter 1 opens with two dialogs before the arrow points at character selection.
			Page(g);
			Page(g);
			AssertArrowOn(tm.PANEL_BUTTON_SEL_CHAR);
			Go(g, "send SceneEngine_LevelSelection onClickCharSel", Global.SCENE_PLAYER_SELECTION);
			// Clicking the pointed button ends the click stage and hides the arrow.
			Assert.False(tm.TUTORIAL_ARROW.activeSelf);
			Shows("TUT_SUITE_1_STAGE_4");
			Page(g);
			AssertArrowOn(tm.PANEL_BUTTON_SEL_CHAR_BACK);
			Go(g, "send SceneEngine_PlayerSelection onClickBack", Global.SCENE_LEADERBOARD);
			Page(g);
			AssertArrowOn(tm.PANEL_BUTTON_GOTO_SHOP);
			Go(g, "send SceneEngine_LevelSelection onClickGotoShop", Global.SCENE_CHALLENGE);
			AssertArrowOn(tm.PANEL_BUTTON_START_GAME);
			Go(g, "send SceneEngine_ChallengeSelection onClickStart", Global.SCENE_CHALLENGE_RESULT);
			Shows("TUT_SUITE_1_STAGE_9");
			Page(g);
			Go(g, "send SceneEngine_ChallengeResult onClickGoHome", Global.SCENE_LEADERBOARD);
			Page(g);
			Go(g, "send SceneEngine_LevelSelection onClickGotoShop", Global.SCENE_CHALLENGE);
			Page(g);
			int rush = GameDataSerializer.L("Rush");
			// The first Buy click only moves the arrow to the rush item. The consumable and the
			// second Buy actually buy it, so Rush rises by exactly one.
			g.Run("send SceneEngine_ChallengeSelection onClickBuy", "frames 1");
			AssertArrowOn(tm.PANEL_BUTTON_RUSH);
			g.Run("send SceneEngine_ChallengeSelection onClickConsumable 2", "frames 1",
				"send SceneEngine_ChallengeSelection onClickBuy", "frames 1");
			Assert.Equal(rush + 1, GameDataSerializer.L("Rush"));
			Page(g);
			Go(g, "send SceneEngine_ChallengeSelection onClickStart", Global.SCENE_CHALLENGE_RESULT);
			Page(g);
			// The second start is a real play, so this waits for it to end and return to level
			// selection.
			Reach(g, Global.SCENE_LEADERBOARD);
			g.Run("frames 1");
			Page(g);
			AssertArrowOn(tm.PANEL_BUTTON_ACCOUNT);
			g.Run("send SceneEngine_LevelSelection onClickAccount", "frames 1");
			Assert.True(ResidentPrefabs.getInstance().HUD_ACCOUNT_BINDING.activeSelf);
			Page(g);
			// The nickname set here is what the chapter's upload follows.
			g.Run("send SceneEngine_LevelSelection onSetNickname Ace", "frames 1");
			Assert.Equal("Ace", GameDataSerializer.getInstance().Nickname);
			Page(g);
			// Two frames are enough for the upload's answer to arrive and for the next chapter to
			// start.
			g.Run("frames 2");
			// The upload answered S, so the next chapter was checked and started.
			Assert.False(ResidentPrefabs.getInstance().HUD_ACCOUNT_BINDING.activeSelf);
			Shows("TUT_SUITE_2_STAGE_1");
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void Chapter2RunsThroughTheAttributesScreenToItsUploadAndTheTutorialEnds()
	{
		using (var g = Start()) {
			TutorialMgr tm = TutorialMgr.getInstance();
			// The end event finishes chapter 1 at once, so chapter 2 starts without replaying it.
			g.Run("send DialogMgr broadcastEvent tut_suite_complete", "frames 2");
			Page(g);
			AssertArrowOn(tm.PANEL_BUTTON_ATTRIBS);
			Go(g, "send SceneEngine_LevelSelection onClickAttribs", Global.SCENE_PLAYER_SELECTION);
			Page(g);
			AssertArrowOn(tm.PANEL_BUTTON_SKILL_UPGRADE);
			g.Run("send SceneEngine_PlayerSelection onClickSkillUpgrade 0", "frames 3");
			// One upgrade during the tutorial takes skill 0 of the current player to level 2.
			Assert.Equal(2, AttributeManager.getInstance().getSkillLevel(GameDataCenter.getInstance().PlayerType, 0));
			Shows("TUT_SUITE_2_STAGE_5");
			Page(g);
			AssertArrowOn(tm.PANEL_BUTTON_ATTRIBS_BACK);
			Go(g, "send SceneEngine_PlayerSelection onClickAttribsBack", Global.SCENE_LEADERBOARD);
			Go(g, "send SceneEngine_LevelSelection onClickGotoShop", Global.SCENE_CHALLENGE);
			Go(g, "send SceneEngine_ChallengeSelection onClickStart", Global.SCENE_CHALLENGE_RESULT);
			Page(g);
			Go(g, "send SceneEngine_ChallengeResult onClickGoHome", Global.SCENE_LEADERBOARD);
			Go(g, "send SceneEngine_LevelSelection onClickAttribs", Global.SCENE_PLAYER_SELECTION);
			AssertArrowOn(tm.PANEL_BUTTON_GEARS);
			g.Run("send SceneEngine_PlayerSelection onClickGears", "frames 1");
			AssertArrowOn(tm.PANEL_BUTTON_GEAR1);
			g.Run("send SceneEngine_PlayerSelection onClickGear 0", "frames 1");
			Assert.Equal(TutorialMgr.FOCUS_PANEL_DEPTH, tm.PANEL_BUTTON_GEAR_TO_EQUIP.depth);
			// Finds the first gear list item through its clone names and clicks it, equipping that
			// gear into slot 0.
			g.Run("send DialogMgr/DLG_ROOT/PopupDialog_GearSelection(Clone)/SCROLL_VIEW/GEAR_LIST_ITEM(Clone) onClick", "frames 3");
			Assert.NotEqual("", SceneEngine_PlayerSelection.getInstance().GEAR_SLOTS[0].text);
			Shows("TUT_SUITE_2_STAGE_15");
			Page(g);
			// Ten frames for chapter 2's upload to answer and chapter 3 to start.
			g.Run("frames 10");
			// The upload answered S, so chapter 3 started; 4..7 (no stages) end as they start.
			Shows("TUT_SUITE_3_STAGE_1");
			Page(g);
			// After the last dialog, the stageless chapters end within these frames and the
			// manager goes inactive.
			g.Run("frames 20");
			Assert.False(tm.isActive());
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void WithEveryChapterDoneTheTutorialStaysOff()
	{
		using (var g = Start()) {
			// Chapters 1 and 2 end with their suites' end event, 3 with its dialog, 4..7 (no stages) as they start.
			g.Run("send DialogMgr broadcastEvent tut_suite_complete", "frames 2", "send DialogMgr broadcastEvent tut_suite_complete", "frames 2");
			Page(g);
			g.Run("frames 20");
			Assert.False(TutorialMgr.getInstance().isActive());
			// After loading and quick-starting again, the finished flags must keep the tutorial
			// off and its object inactive.
			g.Run("load 2", "frames 30", "send SceneEngine_MainMenu onQuickStart", "frames 60");
			Assert.Equal(Global.SCENE_LEADERBOARD, Scene());
			Assert.False(TutorialMgr.getInstance().isActive());
			Assert.False(TutorialMgr.getInstance().gameObject.activeSelf);
			Assert.Equal("", Words());
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void AlertsAreSuppressedWhileATutorialRunsUnlessForced()
	{
		using (var g = Start()) {
			GameObject alert = ResidentPrefabs.getInstance().HUD_ALERT_DIALOG;
			// A plain alert is swallowed while the tutorial runs. The forced variant still shows,
			// with its text looked up through Locale.
			g.Run("send Global alert Hello");
			Assert.False(alert.activeSelf);
			g.Run("send Global forceAlertWithKey CONFIRM_TITLE");
			Assert.True(alert.activeSelf);
			Assert.Equal(Locale.getString("CONFIRM_TITLE"), ResidentPrefabs.getInstance().ALERT_TITLE.text);
		}
	}

	[Fact]
	public void EnchantInTheTutorialIsFreeAndUnconfirmed()
	{
		using (var g = Start()) {
			// m0 of the first gear is read as its enchant level. A tutorial enchant must raise it
			// by one and leave the coins alone.
			int coins = GameDataSerializer.L("Coins"), level = (int)Inventory.getInstance().Gears[0].m_data["m0"];
			g.Run("push GearEnchant gear 0", "frames 5", "send DialogMgr/DLG_ROOT/PopupDialog_GearEnchant(Clone) onClickEnchant", "frames 5");
			Assert.Equal(level + 1, (int)Inventory.getInstance().Gears[0].m_data["m0"]);
			Assert.Equal(coins, GameDataSerializer.L("Coins"));
			Assert.False(ResidentPrefabs.getInstance().HUD_CONFIRM_DIALOG.activeSelf);
		}
	}

	[Fact]
	public void AStageWaitsForItsScene()
	{
		using (var g = Start()) {
			Go(g, "send SceneEngine_LevelSelection onClickGotoShop", Global.SCENE_CHALLENGE);
			// Ending chapter 1 while in the shop makes chapter 2 open there rather than at level
			// selection.
			g.Run("send DialogMgr broadcastEvent tut_suite_complete", "frames 2");
			// Chapter 2 opens in the shop; 2_1's release heads for level selection, where 2_2 waits.
			Shows("TUT_SUITE_2_STAGE_1");
			Page(g);
			g.Run("frames 5");
			// Midway through loading, the tutorial is still active but has not yet raised the
			// attributes button. That happens only after level selection is reached and one more
			// frame runs.
			Assert.Equal(Global.SCENE_LOADING, Scene());
			Assert.True(TutorialMgr.getInstance().isActive());
			Assert.NotEqual(TutorialMgr.FOCUS_PANEL_DEPTH, TutorialMgr.getInstance().PANEL_BUTTON_ATTRIBS.depth);
			Reach(g, Global.SCENE_LEADERBOARD);
			g.Run("frames 1");
			AssertArrowOn(TutorialMgr.getInstance().PANEL_BUTTON_ATTRIBS);
		}
	}
}
