/*
 * Drives the game with host commands from a signed-in player and checks the results on singletons
 * and HUD objects. LevelSelection builds a Game with the tutorial marked done, and Challenge goes
 * on from there into a running challenge. Until steps one frame at a time and polls a condition,
 * so tests wait for spawns, hits and game over with a frame limit instead of a fixed count.
 * Listener turns a lambda into a DialogMgr event listener, so a test can watch the level-up and
 * critical-hit events. Each test disposes its Game, which resets the engine and stops the server.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// Level selection, the attributes screen's skills and gears, energy, check-in, ads, and play (challenge and stage), driven as the host does.
public class PlayTests
{
	// Signed in as a player who has finished the tutorial (every chapter done), at the level selection.
	static Game LevelSelection()
	{
		var g = new Game();
		// Marking chapters t0..t6 done before quick start lets sixty frames take the player to the
		// level selection.
		TutorialMgr.getInstance().init(JsonMapper.ToObject("{\"t0\":1,\"t1\":1,\"t2\":1,\"t3\":1,\"t4\":1,\"t5\":1,\"t6\":1}"));
		g.Run("send SceneEngine_MainMenu onQuickStart", "frames 60");
		return g;
	}

	static Game Challenge()
	{
		var g = LevelSelection();
		// Scene 9 is the challenge selection. The hundred frames cover the loading scene, which
		// the next test sees end between frame 2 and frame 102.
		g.Run("send SceneEngine_LevelSelection gotoScene 9", "frames 40", "send SceneEngine_ChallengeSelection onClickStart", "frames 100");
		return g;
	}

	static SceneEngine_Play Play { get { return SceneEngine_Play.getInstance(); } }
	static GameDataCenter Data { get { return GameDataCenter.getInstance(); } }
	static ResidentPrefabs Hud { get { return ResidentPrefabs.getInstance(); } }
	/// <summary>
	/// Inactive enemies may not show up here, so the tests that must check an enemy after it goes
	/// inactive keep their own references (seen, hit).
	/// </summary>
	static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

	// Runs frames one at a time, calling look after each; stops when look returns true.
	static bool Until(Game g, int frames, System.Func<bool> look)
	{
		// Returns true on the first frame the condition holds and false once the frames run out.
		// Some tests ignore the result and use it as a bounded loop.
		for (int i = 0; i < frames; i++) { g.Run("frames 1"); if (look()) return true; }
		return false;
	}

	[Fact]
	public void StartingALevelSpendsEnergyAndPlaysAfterTheLoadingScene()
	{
		using (var g = LevelSelection()) {
			// Only two frames after start, energy has already fallen from 30 to 25 and the loading
			// scene has replaced the selection.
			g.Run("send SceneEngine_LevelSelection gotoScene 9", "frames 40", "send SceneEngine_ChallengeSelection onClickStart", "frames 2");
			Assert.Equal(25, Global.getInstance().EnergyManager.EnergyCount);
			Assert.NotNull(Object.FindObjectOfType<SceneEngine_Loading>());
			Assert.Null(SceneEngine_ChallengeSelection.getInstance());
			Assert.StartsWith("Tip:", Hud.HUD_LOADING_TIPS.text);
			g.Run("frames 100");
			Assert.Null(Object.FindObjectOfType<SceneEngine_Loading>());
			Assert.True(Play is SceneEngine_Challenge && Play.isPlayStarted());
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void ASkillUpgradeWithTooFewCoinsChangesNothing()
	{
		using (var g = LevelSelection()) {
			g.Run("send SceneEngine_LevelSelection onClickAttribs", "frames 40");
			g.Run("send SceneEngine_PlayerSelection onClickSkillUpgrade 0", "frames 3");	// level 2 for 3000 of the 5000 coins
			Assert.Equal(2000, GameDataSerializer.L("Coins"));
			g.Run("send SceneEngine_PlayerSelection onClickSkillUpgrade 0", "frames 3");	// level 3 costs 6000
			Assert.Equal(2000, GameDataSerializer.L("Coins"));
			Assert.Equal(2, AttributeManager.getInstance().getSkillLevel(Data.PlayerType, 0));
			// The second upgrade costs 6000 against 2000 coins, so both the coins and the skill
			// level stay as they were, and the alert shows.
			Assert.Equal("Not enough coins", Hud.ALERT_TITLE.text);
		}
	}

	[Fact]
	public void WearingAGearAddsItsAttributesAndEnchantsToTheFairys()
	{
		using (var g = new Game(userId: "10001")) {	// signed in: the attributes are the player's (in the tutorial: enchants are free)
			SpecialInstance gear = Inventory.getInstance().Gears[0];
			g.Run("send SceneEngine_MainMenu onQuickStart", "frames 60", "push GearEnchant gear 0",
				"send DialogMgr/DLG_ROOT/PopupDialog_GearEnchant(Clone) onClickEnchant", "frames 3", "send DialogMgr/DLG_ROOT/PopupDialog_GearEnchant(Clone) onClickClose");
			// The expected totals are the current FA values plus each of the gear's qa attributes.
			// An a0 of 3 with a v0 of 2.0 adds 2 to FA(3). JsonData holds the values as double,
			// which are narrowed to float.
			float[] fa = Enumerable.Range(0, 14).Select(k => AttributeManager.FA(k)).ToArray();
			for (int i = 0; i < (int)gear.m_data["qa"]; i++)
				fa[(int)gear.m_data["a" + i]] += (float)(double)gear.m_data["v" + i];
			g.Run("send SceneEngine_LevelSelection onClickAttribs", "frames 40", "send SceneEngine_PlayerSelection onClickGear 0", "frames 1",
				"send DialogMgr/DLG_ROOT/PopupDialog_GearSelection(Clone)/SCROLL_VIEW/GEAR_LIST_ITEM(Clone) onClick", "frames 3");
			// Once gear 0 is worn in slot 0, every FA must match to three decimals. The slot also
			// records enchant level 1 and worn gear 0.
			for (int k = 0; k < 14; k++)
				Assert.Equal(fa[k], AttributeManager.FA(k), 3);
			Assert.Equal(1, AttributeManager.getInstance().getGearEnchant(Data.PlayerType)[0]);
			Assert.Equal(0, AttributeManager.getInstance().getWornGear(Data.PlayerType, 0));
		}
	}

	[Fact]
	public void WithTooLittleEnergyStartOpensTheEnergyStoreWhereATierBuysEnergy()
	{
		using (var g = LevelSelection()) {
			g.Run("send SceneEngine_LevelSelection gotoScene 9", "frames 40");
			for (int i = 0; i < 6; i++)	// 30 energy, 5 a level; leaving play for the selection each time
				g.Run("send SceneEngine_ChallengeSelection onClickStart", "frames 90", "send SceneEngine_Challenge gotoScene 9", "frames 40");
			Assert.Equal(0, Global.getInstance().EnergyManager.EnergyCount);
			// At zero energy the level selection counts down as mm:ss.
			Assert.Matches(@"^\d\d:\d\d$", Hud.LEVEL_SELECTION_ENERGY_CD.text);
			// Starting without energy opens the purchase dialog. The selection stays, and no
			// loading scene begins.
			g.Run("send SceneEngine_ChallengeSelection onClickStart", "frames 5");
			Assert.True(Hud.HUD_ENERGY_PURCHASE.activeSelf);
			Assert.NotNull(SceneEngine_ChallengeSelection.getInstance());
			Assert.Null(Object.FindObjectOfType<SceneEngine_Loading>());
			g.Run("send HUDListener onBuyEnergy 2", "send HUDListener onClickConfirmOK", "frames 2");	// the level selection is gone
			// Tier 2 adds 30 energy, taking 0 up to 30.
			Assert.Equal(30, Global.getInstance().EnergyManager.EnergyCount);
			Assert.Empty(Engine.Errors);	// no stale listener of an earlier play scene's panel
		}
	}

	[Fact]
	public void BuyingEnergyAsksFirstAndWithTooFewDiamondsOpensThePayment()
	{
		using (var g = LevelSelection()) {
			// Tier 2 first shows a confirm for 25 diamonds, and energy stays at 30 until OK.
			g.Run("send SceneEngine_LevelSelection onClickEnergyStore", "send HUDListener onBuyEnergy 2", "frames 1");
			Assert.True(Hud.HUD_CONFIRM_DIALOG.activeSelf);
			Assert.Equal("25", Hud.CONFIRM_DIAMONDS.text);
			Assert.Equal(30, Global.getInstance().EnergyManager.EnergyCount);
			// OK takes diamonds from 100 to 75 and raises energy from 30 to 60. The store label
			// follows the new diamond count.
			g.Run("send HUDListener onClickConfirmOK", "frames 2");
			Assert.Equal(75, GameDataSerializer.L("Diamonds"));
			Assert.Equal(60, Global.getInstance().EnergyManager.EnergyCount);
			Assert.Equal("75", Hud.ENERGY_STORE_DIAMOND_NUMBER.text);
			// Tier 3 costs 45 diamonds, taking 75 down to 30, and adds 60 energy, taking 60 up to
			// 120.
			g.Run("send HUDListener onBuyEnergy 3", "send HUDListener onClickConfirmOK", "frames 2");
			Assert.Equal(30, GameDataSerializer.L("Diamonds"));
			g.Run("send HUDListener onBuyEnergy 3", "frames 1");	// 45 > 30
			Assert.False(Hud.HUD_CONFIRM_DIALOG.activeSelf);
			Assert.True(Hud.HUD_PAYMENT.activeSelf);
			Assert.Equal(30, GameDataSerializer.L("Diamonds"));
			Assert.Equal(120, Global.getInstance().EnergyManager.EnergyCount);
		}
	}

	[Fact]
	public void DailyCheckinPaysOnceAndTicksTheDay()
	{
		using (var g = LevelSelection()) {
			g.Run("send SceneEngine_LevelSelection onClickDailyCheckin", "frames 1");
			Assert.Equal("Check in", Hud.HUD_DAILY_CHECKIN_BUTTON_LABEL.text);
			// A check-in adds 200 coins, taking 5000 up to 5200. It ticks day 0 and turns the
			// button into a disabled "Checked in".
			g.Run("send SceneEngine_LevelSelection onClickCheckin", "frames 2");
			Assert.Equal(5200, GameDataSerializer.L("Coins"));
			Assert.False(Data.CanCheckin);
			Assert.True(Hud.HUD_DAILY_CHECKIN_TICK[0].activeSelf);
			Assert.Equal("Checked in", Hud.HUD_DAILY_CHECKIN_BUTTON_LABEL.text);
			Assert.False(Hud.HUD_DAILY_CHECKIN_BUTTON.GetComponent<BoxCollider>().enabled);
			Assert.Contains("You got 200 coins!", g.Show());
			g.Run("send SceneEngine_LevelSelection onClickCheckin", "frames 2");	// the server refuses a second one
			Assert.Equal(5200, GameDataSerializer.L("Coins"));
		}
	}

	[Fact]
	public void AnAdRewardRowPaysAndCoolsDown()
	{
		using (var g = LevelSelection()) {
			// Ad row 2 pays 300 coins, taking 5000 up to 5300. Only its cooldown bar, at index 1,
			// turns on, and it shows the time as hh:mm:ss.
			string shown = g.Run("send SceneEngine_LevelSelection onClickDailyCheckin", "send AdsManager onWatchAd2", "frames 5", "show");
			Assert.Equal(5300, GameDataSerializer.L("Coins"));
			Assert.Contains("HUD_COIN_NUMBER: 5300", shown);
			Assert.Contains("You got 300 coins!", shown);
			Assert.True(Hud.HUD_ADS_REWARD_BAR_COOLDOWN[1].activeSelf);
			Assert.False(Hud.HUD_ADS_REWARD_BAR_COOLDOWN[0].activeSelf);
			Assert.Matches(@"^Ready in \d\d:\d\d:\d\d$", Hud.HUD_AD_REWARD_LABEL_COOLDOWN[1].text);
			// A second watch during the cooldown pays nothing.
			g.Run("send AdsManager onWatchAd2", "frames 5");
			Assert.Equal(5300, GameDataSerializer.L("Coins"));
		}
	}

	[Fact]
	public void ChallengeSpawnsGroupsBossesAndMeteoritesThatShootAtThePlayer()
	{
		using (var g = Challenge()) {
			var kinds = new HashSet<string>();
			// Each of these five enemy types must be seen before the loop stops.
			var all = new HashSet<string> { "Enemy", "Enemy_SingleAttack", "Enemy_SA_Potshoot", "Enemy_SA_Spiral", "Enemy_AirshipB" };
			bool meteorites = false, bossLevel = false, shot = false;
			int firstBossPhase = -1;	// the pace rises on the group after a boss, not on the boss
			// Keeps the player alive for the up to 3000 frames spent waiting.
			Play.getCurrentPlayer().GetComponent<Player>().giveInvincibleTime(1000f);
			Until(g, 3000, () => {
				// EnemyGroup objects are not counted as kinds.
				foreach (Enemy e in All<Enemy>()) if (!(e is EnemyGroup)) kinds.Add(e.GetType().Name);
				if (firstBossPhase < 0 && All<Enemy_AirshipB>().Length > 0) firstBossPhase = Data.ChallengePhase;
				meteorites |= All<Enemy_MeteoriteL_Challenge>().Length > 0;
				// Meteorites count as BulletEnemy too, so they are left out and shot means an
				// enemy actually fired.
				shot |= All<BulletEnemy>().Any(b => !(b is Enemy_MeteoriteL_Challenge));
				bossLevel |= Hud.PLAY_BOSS_WARNING_ROOT.activeInHierarchy && Hud.PLAY_LABEL_BOSS_LEVEL.text.StartsWith("Lv.");
				return kinds.IsSupersetOf(all) && meteorites && shot && bossLevel;
			});
			Assert.Subset(kinds, all);
			Assert.True(meteorites && shot && bossLevel);
			// The phase is 0 when the first airship boss appears and above 0 later.
			Assert.Equal(0, firstBossPhase);
			Assert.True(Data.ChallengePhase > 0);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void ThePlayerKillsCollectsAndDiesIntoGameOver()
	{
		using (var g = Challenge()) {
			bool drops = false, hpBar = false, barOnDead = false;
			var seen = new HashSet<Enemy>();
			// With no invincibility the player dies, so the loop ends at game over. Seen keeps
			// each enemy so one that has gone inactive can still be checked for a bar.
			Assert.True(Until(g, 4000, () => {
				drops |= All<BonusEntity>().Length > 0;
				hpBar |= All<Enemy>().Any(e => e.SHOW_HP && e.gameObject.activeInHierarchy);
				seen.UnionWith(All<Enemy>().Where(e => !(e is EnemyGroup)));
				barOnDead |= seen.Any(e => e.getCurHP() <= 0 && !e.gameObject.activeSelf && HasBar(e));
				return Play.PlayState == SceneEngine_Play.State.GAMEOVER;
			}));
			Assert.True(Data.PlayerCurrentHP <= 0);
			// The score must be at least 10 per kill, and the level must have earned some coins.
			Assert.True(Data.Kills > 0 && Data.Score >= Data.Kills * 10 && Data.CoinsCurLevel > 0);
			Assert.True(drops && hpBar);
			Assert.False(barOnDead);	// the killing hit spawns no bar on the dead enemy
			int coins = Data.CoinsCurLevel;
			// The 130 frames reach the result scene, which shows the level's coins, and the saved
			// total is 5000 plus those coins.
			g.Run("frames 130");
			Assert.Equal(coins.ToString(), SceneEngine_ChallengeResult.getInstance().COINS.text);
			Assert.Equal(5000 + coins, GameDataSerializer.L("Coins"));
			Assert.Empty(Engine.Errors);
		}
	}

	static bool HasBar(Enemy e) { return e.GetComponentsInChildren<EnemyHP>(true).Any(h => h.gameObject.activeSelf); }

	[Fact]
	public void AHitEnemyThatLeavesTheScreenTakesItsHpBarAlong()
	{
		using (var g = Challenge()) {
			Player player = Play.getCurrentPlayer().GetComponent<Player>();
			player.giveInvincibleTime(1000f);
			Enemy hit = null;
			// Waits for an enemy that is damaged but still alive.
			Assert.True(Until(g, 600, () => (hit = All<Enemy>().FirstOrDefault(e => !(e is EnemyGroup) && e.getCurHP() > 0 && e.getCurHP() < e.MAX_HP)) != null));
			// Stopping fire and clearing the bullets already in flight means nothing hurts the
			// enemy again.
			player.switchOffShooting();
			foreach (BulletPlayer b in All<BulletPlayer>()) b.gameObject.SetActive(false);	// and the bullets in flight are gone
			Assert.True(HasBar(hit));
			int kills = Data.Kills;
			// The kill count must not change while it goes inactive, so it left the screen rather
			// than died, and its bar has to be gone with it.
			Assert.True(Until(g, 1500, () => !hit.gameObject.activeSelf));
			Assert.Equal(kills, Data.Kills);	// it left, unhurt since
			Assert.False(HasBar(hit));
		}
	}

	[Fact]
	public void TwoEffectsHittingInOneFrameKillAnEnemyOnce()
	{
		using (var g = Challenge()) {
			Player player = Play.getCurrentPlayer().GetComponent<Player>();
			player.giveInvincibleTime(1000f);
			player.switchOffShooting();
			Enemy[] near = null;	// within the lightning's reach of the player, under the fireball's damage
			// Looks for enemies with at most 30 HP between y = -8 and the bottom of the screen, so
			// both effects reach them.
			Assert.True(Until(g, 1500, () => (near = All<Enemy>().Where(e => !(e is EnemyGroup) && e.getCurHP() <= 30f
				&& e.transform.position.y < -8f && e.transform.position.y > Play.SCREEN_RIGHT_BOTTOM.position.y).ToArray()).Length > 0));
			Enemy[] alive = All<Enemy>().Where(e => !(e is EnemyGroup)).ToArray();
			int kills = Data.Kills;
			// Both effects start before the same frame. Every enemy near the player must be gone,
			// and the rise in kills must equal the number of dead, inactive enemies, so no enemy
			// is counted twice.
			Play.startEffect(SceneEngine_Play.EFFECT_FIREBALL);
			Play.startEffect(SceneEngine_Play.EFFECT_LIGHTNING);
			g.Run("frames 1");
			Assert.All(near, e => Assert.False(e.gameObject.activeSelf));
			Assert.Equal(alive.Count(e => !e.gameObject.activeSelf && e.getCurHP() <= 0), Data.Kills - kills);
		}
	}

	[Fact]
	public void APlaysCoinsOutlastTheNextServerReplyWithCoins()
	{
		using (var g = Challenge()) {
			Assert.True(Until(g, 1500, () => Data.CoinsCurLevel > 0));
			int coins = Data.CoinsCurLevel;
			// Forces game over, waits for the result, then goes home.
			Play.onPlayerDieWithoutLeftLives();
			g.Run("frames 130", "send SceneEngine_ChallengeResult onClickGoHome", "frames 60");
			// The check-in reply must not overwrite the play's coins, so the total is 5000 + 200 +
			// the level's coins.
			string shown = g.Run("send SceneEngine_LevelSelection onClickDailyCheckin", "send SceneEngine_LevelSelection onClickCheckin", "frames 2", "show");
			Assert.Equal(5200 + coins, GameDataSerializer.L("Coins"));
			Assert.Contains("You got 200 coins!", shown);
		}
	}

	[Fact]
	public void EnoughExpInAPlayBringsTheLevelUp()
	{
		using (var g = Challenge()) {
			bool levelUp = false;
			DialogMgr.getInstance().addListener("attribute_level_up", new Listener(p => levelUp = true));
			// Sets 1000 exp before game over, which must fire the attribute_level_up event, play
			// the result's level-up effect and reach level 2.
			AttributeManager.getInstance().ExpEaten = 1000;
			Play.onPlayerDieWithoutLeftLives();
			g.Run("frames 2");
			Assert.True(levelUp);
			Assert.True(Hud.CHALLENGE_RESULT_LEVEL_UP_EFFECT.isPlaying);
			Assert.Equal(2, AttributeManager.getInstance().getLevel());
		}
	}

	[Fact]
	public void ThePlayerFollowsTheMouseDragWithinTheScreen()
	{
		using (var g = Challenge()) {
			Transform p = Play.getCurrentPlayer();
			// Dragging by (-5, 3) moves the player to x = -5, to one decimal.
			g.Run("mouse down 0 0", "frames 1", "mouse move -5 3", "frames 20");
			Assert.Equal(-5f, p.position.x, 1);
			Assert.Equal(-27f, p.position.y, 1);	// the player keeps its line
			// A long drag to the left stops at the screen's left edge.
			g.Run("mouse move -40 0", "frames 20");
			Assert.True(p.position.x >= Play.SCREEN_LEFT_TOP.position.x);
		}
	}

	[Fact]
	public void PlayerBShootsItsOwnBullets()
	{
		using (var g = LevelSelection()) {
			// Scene 4 is the player selection, where player 1 is chosen. The test then goes back
			// and starts a challenge with that player.
			g.Run("send SceneEngine_LevelSelection gotoScene 4", "frames 40", "send SceneEngine_PlayerSelection onSelectPlayer 1",
				"send SceneEngine_PlayerSelection onClickBack", "frames 40", "send SceneEngine_LevelSelection gotoScene 9", "frames 40",
				"send SceneEngine_ChallengeSelection onClickStart", "frames 130");
			Assert.IsType<PlayerB>(Play.getCurrentPlayer().GetComponent<Player>());
			Assert.Contains(All<BulletPlayer>(), b => b.name.StartsWith("PLAYER_BULLET_B"));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void APlayerBulletHitsOnceAndACriticalKillsOrHitsTheBossDouble()
	{
		using (var g = Challenge()) {
			Play.getCurrentPlayer().GetComponent<Player>().giveInvincibleTime(1000f);
			Enemy critical = null;	// the first enemy hit critically, and its HP before the hit
			float before = 0f;
			DialogMgr.getInstance().addListener("show_critical_hit_effect", new Listener(p => {
				if (critical != null) return;
				// The event's parameter is the hit position. The enemy at that position is taken
				// as the one hit, and only the first critical hit is recorded.
				critical = All<Enemy>().FirstOrDefault(e => !(e is EnemyGroup) && e.transform.position == (Vector3)p);
				if (critical != null) before = critical.getCurHP();
			}));
			// the player is dragged under the lowest enemy above it, so its bullets keep meeting enemies
			Transform player = Play.getCurrentPlayer();
			g.Run("mouse down 0 0");
			// Moves the mouse to the x of the lowest enemy above the player. The y stays 0, like
			// the mouse-down point.
			System.Action aim = () => {
				Enemy target = All<Enemy>().Where(e => !(e is EnemyGroup) && e.transform.position.y > player.position.y)
					.OrderBy(e => e.transform.position.y).FirstOrDefault();
				// Invariant formatting keeps a decimal point in the coordinate whatever the
				// culture.
				if (target != null) g.Run(System.FormattableString.Invariant($"mouse move {target.transform.position.x} 0"));
			};
			// a plain hit takes one bullet's damage
			Assert.True(Until(g, 600, () => { aim(); return All<Enemy>().Any(e => !(e is EnemyGroup) && e.getCurHP() == e.MAX_HP - 10f); }));
			// A critical on the airship boss takes 20 off, twice a plain hit. Any other enemy hit
			// critically ends at zero HP or less.
			Assert.True(Until(g, 900, () => { aim(); return critical != null; }));
			if (critical is Enemy_AirshipB)
				Assert.Equal(before - 20f, critical.getCurHP());	// the boss takes double damage
			else
				Assert.True(critical.getCurHP() <= 0);	// others are killed outright
		}
	}

	/// <summary>
	/// Adapts a lambda to DialogMgr.EventListener. The event name is ignored and only the parameter
	/// is passed on.
	/// </summary>
	class Listener : DialogMgr.EventListener
	{
		readonly System.Action<object> m_a;
		public Listener(System.Action<object> a) { m_a = a; }
		public void handleEvent(string eventName, object param) { m_a(param); }
	}

	[Fact]
	public void AStageWarnsOfItsBossAndClearsWhenTheBossIsGone()
	{
		using (var g = LevelSelection()) {
			// Scene 3 starts a stage straight away.
			g.Run("send SceneEngine_LevelSelection gotoScene 3", "frames 70");
			Play.getCurrentPlayer().GetComponent<Player>().giveInvincibleTime(1000f);
			// The boss warning shows while no airship boss exists yet and hides once one appears.
			Assert.True(Until(g, 900, () => Hud.HUD_BOSS_WARNING.activeSelf));
			Assert.DoesNotContain(All<Enemy>(), e => e is Enemy_AirshipB);
			Assert.True(Until(g, 200, () => All<Enemy_AirshipB>().Length > 0));
			Assert.False(Hud.HUD_BOSS_WARNING.activeSelf);
			// Game over with HP still above zero means the stage was cleared. It is followed by
			// the result scene.
			Assert.True(Until(g, 1500, () => Play.PlayState == SceneEngine_Play.State.GAMEOVER));
			Assert.True(Data.PlayerCurrentHP > 0);
			g.Run("frames 130");
			Assert.NotNull(SceneEngine_ChallengeResult.getInstance());
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void ATrackBasedEnemyFollowsItsPathAndIsRemovedAtItsEnd()
	{
		using (var g = LevelSelection()) {
			g.Run("send SceneEngine_LevelSelection gotoScene 3");
			Assert.True(Until(g, 100, () => Play != null && Play.isPlayStarted()));
			Play.getCurrentPlayer().GetComponent<Player>().switchOffShooting();
			Enemy_TrackBased e = null;
			Assert.True(Until(g, 200, () => (e = All<Enemy_TrackBased>().FirstOrDefault()) != null));
			float maxX = float.MinValue;
			// Keeps the largest x the enemy reaches until it goes inactive.
			Assert.True(Until(g, 200, () => { maxX = Mathf.Max(maxX, e.transform.position.x); return !e.gameObject.activeSelf; }));
			Assert.True(maxX > 5f);	// through the track's right-hand point (8, 5)
			Assert.True(e.transform.position.y < -30f);	// at the track's end
		}
	}

	[Fact]
	public void TheConsumablesPanelListsItemsInShopAndPlayAndAnItemStartsItsTimedEffect()
	{
		using (var g = LevelSelection()) {
			g.Run("send SceneEngine_LevelSelection gotoScene 9", "frames 40");
			for (int i = 0; i < 3; i++)	// a new player has none: three slowdowns bought
				g.Run("send SceneEngine_ChallengeSelection onClickConsumable 1", "send SceneEngine_ChallengeSelection onClickBuy", "frames 1");
			Transform shop = GameObject.Find("/SceneEngine_ChallengeSelection").transform.Find("CONSUMABLE_LIST");
			// In the shop the panel sits at the origin, with three entries and a count label.
			Assert.Equal(Vector3.zero, shop.localPosition);
			Assert.Equal(3, shop.Find("GRID").childCount);
			Assert.True(shop.Find("LABEL_COUNT").gameObject.activeSelf);
			g.Run("send SceneEngine_ChallengeSelection onClickStart", "frames 100");
			Play.getCurrentPlayer().GetComponent<Player>().switchOffShooting();	// no kills, no rush picked up
			Transform panel = Play.CONSUMABLE_LIST.transform, grid = panel.Find("GRID");
			// During play the panel moves to (43, -103) and hides its count.
			Assert.Equal(new Vector3(43, -103, 0), panel.localPosition);
			Assert.False(panel.Find("LABEL_COUNT").gameObject.activeSelf);
			Assert.Equal(3, grid.childCount);
			// Using the first entry removes it and leaves 2 saved slowdowns. It halves RushFactor
			// for longer than 290 frames, and RushFactor is back to 1 by frame 310.
			g.Run("send " + GameHost.Commands.pathOf(grid.GetChild(0)) + " onClick", "frames 2");
			Assert.Equal(2, grid.childCount);
			Assert.Equal(2, GameDataSerializer.L("SlowdownItems"));
			Assert.Equal(0.5f, Play.RushFactor);
			g.Run("frames 290");
			Assert.Equal(0.5f, Play.RushFactor);
			g.Run("frames 20");
			Assert.Equal(1f, Play.RushFactor);
		}
	}

	[Fact]
	public void ABoughtItemCostsItsPriceAndIsInTheNextPlaysPanel()
	{
		using (var g = LevelSelection()) {
			g.Run("send SceneEngine_LevelSelection gotoScene 9", "frames 40",
				"send SceneEngine_ChallengeSelection onClickConsumable 2", "send SceneEngine_ChallengeSelection onClickBuy", "frames 1");
			// The price comes from the game data key for item 2.
			int coins = 5000 - (int)GameDataCenter.D["cons_c_2"];
			Assert.Equal(coins, GameDataSerializer.L("Coins"));
			// Reloads the main menu and signs in again, and the spent coins are still gone.
			g.Run("load 2", "frames 30", "send SceneEngine_MainMenu onQuickStart", "frames 60");	// signed in again
			Assert.Equal(coins, GameDataSerializer.L("Coins"));
			g.Run("send SceneEngine_LevelSelection gotoScene 9", "frames 40", "send SceneEngine_ChallengeSelection onClickStart", "frames 100");
			// The next play's panel holds exactly one item, the rush bought before.
			Assert.Equal(new[] { SceneEngine_Play.EFFECT_RUSH }, Play.CONSUMABLE_LIST.GetComponentsInChildren<ConsumableListItem>().Select(i => i.ItemId));
		}
	}

	[Fact]
	public void WithTooFewCoinsTheShopBuysNothing()
	{
		using (var g = LevelSelection()) {
			g.Run("send SceneEngine_LevelSelection gotoScene 9", "frames 40");
			// Integer division gives the number of affordable buys. A price of 1200 gives n = 4,
			// so four buys cost 4800 and the fifth is refused.
			int price = (int)GameDataCenter.D["cons_c_7"], n = 5000 / price;
			for (int i = 0; i <= n; i++)	// the last one is short of coins
				g.Run("send SceneEngine_ChallengeSelection onClickConsumable 7", "send SceneEngine_ChallengeSelection onClickBuy", "frames 1");
			Assert.Equal(5000 - n * price, GameDataSerializer.L("Coins"));
			Assert.Equal(n, GameDataSerializer.L("Fireball"));
			Assert.Equal(n, GameObject.Find("/SceneEngine_ChallengeSelection").transform.Find("CONSUMABLE_LIST/GRID").childCount);
			Assert.Equal("Not enough coins", Hud.ALERT_TITLE.text);
		}
	}

	[Fact]
	public void PickedUpEffectsRunOutAfterTheirTime()
	{
		using (var g = Challenge()) {
			Play.getCurrentPlayer().GetComponent<Player>().switchOffShooting();	// no kills, so no power-up is picked up meanwhile
			Play.startEffect(SceneEngine_Play.EFFECT_DOUBLE_COINS);
			g.Run("frames 150");
			// After 150 frames about 5 units of double-coins time remain, and 160 more frames use
			// them all up.
			Assert.Equal(5f, Play.DoubleCoinsEffectTime, 1);
			g.Run("frames 160");
			Assert.Equal(0f, Play.DoubleCoinsEffectTime);
		}
	}

	[Fact]
	public void TheBackgroundTextureFireworksAndMessageBarMove()
	{
		using (var g = Challenge()) {
			Transform bar = GameObject.Find("/SceneEngine_Challenge").transform.Find("MESSAGE_BAR");
			UITexture tex = Object.FindObjectOfType<ScrollingBG>().GetComponent<UITexture>();
			// Saves the scroll distance, the message bar's x and the texture's v offset. All three
			// must change while the test waits for the fireworks.
			float d = BackgroundCtrl.getInstance().getMovingDistance(), x = bar.localPosition.x, v = tex.uvRect.y;
			Assert.True(Until(g, 100, () => Object.FindObjectOfType<Fireworks>().GetComponent<ParticleSystem>().isPlaying));
			Assert.True(BackgroundCtrl.getInstance().getMovingDistance() > d);
			Assert.True(bar.localPosition.x < x);
			Assert.NotEqual(v, tex.uvRect.y);
		}
	}

	[Fact]
	public void BulletsAndExplosionsGoBackToTheirPoolsAndAreReused()
	{
		using (var g = Challenge()) {
			Play.getCurrentPlayer().GetComponent<Player>().giveInvincibleTime(1000f);
			var seen = new HashSet<Object>();
			var last = new HashSet<Object>();
			var shown = new List<Object>();	// each appearance of an enemy or a player bullet
			var age = new Dictionary<(Explode, Vector3), int>();	// frames each explosion has stayed where it went off
			int oldest = 0;
			Until(g, 1200, () => {
				// The bullets present this frame, with meteorites left out. Shown adds an object
				// again each time it reappears after a frame away, so a reused bullet counts more
				// than once.
				var now = new HashSet<Object>(All<BulletEnemy>().Where(b => !(b is Enemy_MeteoriteL_Challenge)).Cast<Object>()
					.Concat(All<BulletPlayer>()));
				shown.AddRange(now.Where(x => !last.Contains(x)));
				seen.UnionWith(now);
				last = now;
				// An explosion keeps its count only while it stays at the same position. Reused at
				// another spot, it starts again at 1.
				age = All<Explode>().Select(x => (x, x.transform.position)).ToDictionary(k => k, k => age.GetValueOrDefault(k) + 1);
				// DefaultIfEmpty gives 0 on frames with no explosion.
				oldest = Mathf.Max(oldest, age.Values.DefaultIfEmpty().Max());
				return false;
			});
			Assert.True(oldest <= 15, "an explosion stayed " + oldest + " frames");	// explosions end with their animation (8 frames at 16 fps) and go back
			foreach (System.Type kind in new[] { typeof(BulletPlayer), typeof(BulletEnemy) }) {	// each kind of bullet is fired again after it goes back
				// More appearances than distinct objects means some bullet of that kind was fired
				// again from its pool.
				int n = shown.Count(kind.IsInstanceOfType), m = seen.Count(kind.IsInstanceOfType);
				Assert.True(n > m, n + " " + kind.Name + " shown from " + m);
			}
		}
	}
}
