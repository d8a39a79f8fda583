// The bag, item, gear, gem and mail dialogs as a player drives them, against the stand-in server's bag
// (gears 0..7 with gear 0 qa 3 and 2 holes, 6 x gem 14, gem 15, specials 1, 6, 9, then a qa 5 gear).
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own signed-in Game, drives the dialogs with host commands, and reads the
/// results from the inventory, the serialized coin and diamond counts and the shared HUD objects.
/// Each test ends by asserting that Engine.Errors is empty, where one is checked.
/// </summary>
public class DialogTests
{
	/// <summary>
	/// OK presses the shared confirm dialog's button. Buying, selling, enchanting, fusing, washing,
	/// resetting, drilling and compositing all go through it, and each test runs a few frames after
	/// it before checking the results.
	/// </summary>
	const string DLG = "DialogMgr/DLG_ROOT/", OK = "send HUDListener onClickConfirmOK";

	/// <summary>
	/// The first row of the bag list is the clone name with no suffix, and later rows add "#r".
	/// Row(0) ends in "LIST_ITEM(Clone)" and Row(7) ends in "LIST_ITEM(Clone)#7".
	/// </summary>
	static string Row(int r) { return DLG + "PopupDialog_Bag(Clone)/SCROLLVIEW/LIST_ITEM(Clone)" + (r > 0 ? "#" + r : ""); }
	/// <summary>
	/// Builds a command that calls onClickItem on row r and passes the path of cell c inside that
	/// row. Cell(2, 0) targets cell 0 of row 2.
	/// </summary>
	static string Cell(int r, int c) { return "send " + Row(r) + " onClickItem " + Row(r) + "/" + c; }
	static int Coins { get { return GameDataSerializer.L("Coins"); } }
	static int Diamonds { get { return GameDataSerializer.L("Diamonds"); } }
	static ResidentPrefabs Hud { get { return ResidentPrefabs.getInstance(); } }
	static List<SpecialInstance> Bag { get { return Inventory.getInstance().Specials; } }
	/// <summary>
	/// Counts the entries in Others whose gid matches. Six gems of gid 14 count as 6, and a gid
	/// that has none counts as 0.
	/// </summary>
	static int CountOf(int gid) { return Inventory.getInstance().Others.Count(s => (int)s.m_data["gid"] == gid); }

	/// <summary>
	/// Pushes the bag and runs three frames so the list rows exist before a test reads paths or
	/// shown text.
	/// </summary>
	static Game Open()
	{
		var g = new Game();
		g.Run("push Bag", "frames 3");
		return g;
	}

	[Fact]
	public void BagShowsItemsOpensTheirDialogsAndBuysTheNextCell()
	{
		using (var g = Open()) {
			string shown = g.Show();
			Assert.Contains("LIST_ITEM(Clone)#2/0/NAME1: " + Locale.getString("SPECIAL_14"), shown);
			Assert.Contains("LIST_ITEM(Clone)#4/0/NAME1: " + Locale.getString("SPECIAL_6"), shown);
			// Cell 3 of row 7 stays hidden until the purchase below adds a cell.
			Assert.False(Commands.find(Row(7) + "/3").activeSelf);	// past the cell to buy
			// A special item's cell opens the special-item dialog, while the gear in row 0, cell 0
			// opens gear detail.
			g.Run(Cell(2, 0), "frames 1");
			Assert.Contains("> PopupDialog_SpecialOP(Clone)]", g.Show());
			g.Run("send " + DLG + "PopupDialog_SpecialOP(Clone) onClickClose", Cell(0, 0), "frames 1");
			Assert.Contains("> PopupDialog_GearDetail(Clone)]", g.Show());
			// Row 7, cell 2 is the cell to buy. After OK the bag has 31 cells and coins fall from
			// 5000 to 4500, so one cell costs 500 here.
			g.Run("send " + DLG + "PopupDialog_GearDetail(Clone) onClickClose", Cell(7, 2), "frames 1", OK, "frames 3");
			Assert.Equal(31, Inventory.getInstance().CellCount);
			Assert.Equal(4500, Coins);
			Assert.True(Commands.find(Row(7) + "/3").activeSelf);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void SpecialItemSellsUsesBoostersAndGoesToComposite()
	{
		using (var g = Open()) {
			string op = "send " + DLG + "PopupDialog_SpecialOP(Clone) ";
			// Selling bag index 15 raises coins from 5000 to 5100 and leaves no item of gid 1, so
			// index 15 held that item.
			g.Run("push SpecialOP item 15", op + "onClickSell", "frames 1", OK, "frames 3");
			Assert.Equal(5100, Coins);
			Assert.Equal(0, CountOf(1));
			int energy = Global.getInstance().EnergyManager.EnergyCount;
			// After the sale the later items have moved down one place, so index 15 now holds the
			// gid 6 booster.
			Assert.Equal(6, (int)Bag[15].m_data["gid"]);
			// Using the gid 6 booster adds 5 energy. The next item to move into index 15 is the
			// gid 9 one, and using it leaves none of gid 9 and shows "EXP +100".
			g.Run("push SpecialOP item 15", op + "onClickUse", "frames 1", OK, "frames 3");
			Assert.Equal(energy + 5, Global.getInstance().EnergyManager.EnergyCount);
			g.Run("push SpecialOP item 15", op + "onClickUse", "frames 1", OK, "frames 20");
			Assert.Equal(0, CountOf(9));
			Assert.Contains("EXP +100", g.Show());
			// Index 8 is the first gem after gears 0..7. The composite button leaves only the
			// composite dialog open, with the special-item dialog gone.
			g.Run("push SpecialOP item 8", op + "onClickComposite", "frames 1");
			Assert.Contains("dialogs: [PopupDialog_GemComposite(Clone)]", g.Show());
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void EnchantRaisesASlotForItsCostUpToLevelThreeAndNeedsCoins()
	{
		using (var g = Open()) {
			string d = DLG + "PopupDialog_GearEnchant(Clone)", enchant = "send " + d + " onClickEnchant";
			SpecialInstance gear = Inventory.getInstance().Gears[1];	// qa 2
			// Selects slot 2 in the enchant dialog's list. The three enchants below raise m2 to 3
			// and cost 50, 70 and 130 coins, so 5000 - 250 leaves 4750.
			g.Run("push GearEnchant gear 1", "send " + d + "/SCROLLVIEW/2 onClick");
			for (int i = 0; i < 3; i++) g.Run(enchant, "frames 1", OK, "frames 3");
			Assert.Equal(3, (int)gear.m_data["m2"]);
			Assert.Equal(5000 - 50 - 70 - 130, Coins);
			// At level three another enchant opens no confirm, and the cost label reads "--".
			g.Run(enchant, "frames 1");
			Assert.False(Hud.HUD_CONFIRM_DIALOG.activeSelf);
			Assert.Equal("--", Commands.find(d + "/LABEL_COINS").GetComponent<UILabel>().text);
			// 40 coins is below the 50 that slot 2's first step cost. Enchanting slot 0 then opens
			// the diamond-to-coin dialog, and m0 stays 0.
			GameDataSerializer.getInstance().setDataInventory("Coins", 40);
			g.Run("send " + d + "/SCROLLVIEW/0 onClick", enchant, "frames 1");
			Assert.True(Hud.HUD_DIAMOND2COIN.activeSelf);
			Assert.Equal(0, (int)gear.m_data["m0"]);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void FusePicksByHandAutoPicksSixFusesAndNeedsSixSpareGears()
	{
		using (var g = Open()) {
			string d = DLG + "PopupDialog_GearFuse(Clone)";
			SpecialInstance target = Inventory.getInstance().Gears[0], pick = Inventory.getInstance().Gears[2];
			// The bag holds nine gears (0..7 and the qa 5 gear), so leaving the target out gives 8
			// rows with a level.
			g.Run("push GearFuse gear 0", "send " + d + " onClickFused1", "frames 1");	// the list leaves the target out
			Assert.Equal(8, g.Show().Split('\n').Count(l => l.Contains("GEAR_LIST_ITEM(Clone)") && l.Contains("/LEVEL:")));
			// Row #1 is the second listed gear, which is gear 2 because gear 0 is left out. Its
			// name label is the gear's name after the quality colour at index qa - 1.
			g.Run("send " + DLG + "PopupDialog_GearSelection(Clone)/SCROLL_VIEW/GEAR_LIST_ITEM(Clone)#1 onClick", "frames 1");
			Assert.Contains("LABEL_NAMES_0: " + PopupDialog_GearCommon.QualityColor[(int)pick.m_data["qa"] - 1] + Locale.getString("GEAR_" + (int)pick.m_data["gid"]), g.Show());
			// Auto fills the remaining slots and the fuse uses up six gears. That leaves 9 - 6 = 3
			// gears, and coins fall from 5000 to 4900.
			g.Run("send " + d + " onClickAuto", "send " + d + " onClickFuse", "frames 1", OK, "frames 3");
			Assert.Equal(3, Inventory.getInstance().Gears.Count);
			Assert.True((int)target.m_data["exp"] > 0);
			Assert.Equal(4900, Coins);
			var fuse = Object.FindObjectOfType<PopupDialog_GearFuse>();	// the exp bar moves to its new width
			g.Run("frames 31");
			string[] exp = fuse.LABEL_EXP.text.Split('/');
			// After 31 frames the fill width is the exp ratio times 300. A label of "40/100" would
			// give 120.
			Assert.Equal((int)(int.Parse(exp[0]) * 300f / int.Parse(exp[1])), (int)fuse.FILL_CLIPPER.baseClipRegion.x);
			Assert.True(fuse.FILL_CLIPPER.baseClipRegion.x > 0);
			// Only two spare gears remain besides the target, so Auto cannot fill six slots, and
			// it alerts and hides the fuse button.
			g.Run("send " + d + " onClickAuto");
			Assert.Equal(Locale.getString("FUSE_FAIL_TIP"), Hud.ALERT_TITLE.text);
			Assert.False(Commands.find(d + "/BUTTON_FUSE").activeSelf);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void WashRerollsUnlockedAttributesAndLimitsLocks()
	{
		using (var g = Open()) {
			string d = DLG + "PopupDialog_GearWash(Clone)";
			// A plain wash costs 300 coins, taking 5000 down to 4700.
			g.Run("push GearWash gear 0", "send " + d + " onClickWash", "frames 1", OK, "frames 3");
			Assert.Equal(4700, Coins);
			g.Run("toggle " + d + "/LOCKS_0");	// qa 3: two extra attributes, none may be locked
			Assert.Equal(Locale.getString("WASH_TOO_MANY_LOCKS"), Hud.ALERT_TITLE.text);
			Assert.False(Commands.find(d + "/LOCKS_0").GetComponent<UIToggle>().value);
			// Dismisses the alert, then reopens the wash dialog on gear 8.
			g.Run("send HUDListener onClickAlertOK", "send " + d + " onClickClose", "push GearWash gear 8", "frames 1");
			SpecialInstance gear = Inventory.getInstance().Gears[8];	// qa 5: four extra attributes
			// Lock k guards attribute k + 1, so LOCKS_0 and LOCKS_2 below keep a1 and a3. Their
			// names and values are saved here to compare after the advanced wash.
			string kept = gear.m_data["a1"] + "/" + gear.m_data["v1"] + " " + gear.m_data["a3"] + "/" + gear.m_data["v3"];
			// Two locks are allowed on this gear, and locking brings up the advanced wash button.
			// A third lock raises the alert.
			g.Run("toggle " + d + "/LOCKS_0", "toggle " + d + "/LOCKS_2");
			Assert.False(Hud.HUD_ALERT_DIALOG.activeSelf);
			Assert.True(Commands.find(d + "/BUTTON_ADVANCED").activeSelf);
			g.Run("toggle " + d + "/LOCKS_3");
			Assert.True(Hud.HUD_ALERT_DIALOG.activeSelf);
			// The advanced wash costs 10 diamonds, taking 100 down to 90, and the two locked
			// attributes keep their names and values.
			g.Run("send HUDListener onClickAlertOK", "send " + d + " onClickAdvancedWash", "frames 1", OK, "frames 3");
			Assert.Equal(90, Diamonds);
			Assert.Equal(kept, gear.m_data["a1"] + "/" + gear.m_data["v1"] + " " + gear.m_data["a3"] + "/" + gear.m_data["v3"]);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void GemsInlayIntoHolesTearDownAndAMissingHoleIsDrilled()
	{
		using (var g = Open()) {
			string d = DLG + "PopupDialog_GemInlay(Clone)", f = DLG + "PopupDialog_GemFilter(Clone)/SCROLLVIEW/LIST_ITEM(Clone)";
			SpecialInstance gear = Inventory.getInstance().Gears[0];
			// Button1 picks hole 0. Cell 2 of filter row #1 is gem 15, which goes into g0 and
			// leaves none in the bag.
			g.Run("push GemInlay gear 0", "send " + d + " onClickButton1", "frames 1", "send " + f + "#1 onClickItem " + f + "#1/2", "frames 3");
			Assert.Equal(15, (int)gear.m_data["g0"]);
			Assert.Equal(0, CountOf(15));
			// Button2 fills hole 1 from filter row 0, cell 0 with gem 14, so the gear holds two
			// gems.
			g.Run("send " + d + " onClickButton2", "frames 1", "send " + f + " onClickItem " + f + "/0", "frames 3");
			Assert.Equal(14, (int)gear.m_data["g1"]);
			Assert.Equal(2, PopupDialog_GearCommon.getGearGemCount(gear.m_data));
			// Reset returns both gems to the bag: one of gid 15 and all six of gid 14.
			g.Run("send " + d + " onClickReset", "frames 1", OK, "frames 3");
			Assert.Equal(0, PopupDialog_GearCommon.getGearGemCount(gear.m_data));
			Assert.Equal(1, CountOf(15));
			Assert.Equal(6, CountOf(14));
			// Button3 asks for hole 2 of a two-hole gear, so it opens the drill dialog. Drilling
			// costs 20 diamonds, taking 100 down to 80, and turns hole 2's sprite open, after
			// which Button3 opens the gem filter.
			g.Run("send " + d + " onClickButton3", "frames 1");
			Assert.Contains("> PopupDialog_GearDrill(Clone)]", g.Show());
			g.Run("send " + DLG + "PopupDialog_GearDrill(Clone) onClickDrill", "frames 1", OK, "frames 3");
			Assert.Equal(3, PopupDialog_GearCommon.getGearHoleCount(gear.m_data));
			Assert.Equal(80, Diamonds);
			Assert.Equal("gear_gem_open", Commands.find(d + "/SPRITE_OP_2").GetComponent<UISprite>().spriteName);
			g.Run("send " + d + " onClickButton3", "frames 1");
			Assert.Contains("> PopupDialog_GemFilter(Clone)]", g.Show());
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void CompositeTakesAFullGemGroupOnly()
	{
		using (var g = Open()) {
			string d = DLG + "PopupDialog_GemComposite(Clone)", l = DLG + "PopupDialog_GemCompositeList(Clone)/SCROLLVIEW/LIST_ITEM(Clone)";
			// Picking a group smaller than six raises an alert and keeps the list open behind it.
			g.Run("push GemComposite", "send " + d + " onClickGem1", "frames 1", "send " + l + "#1 onClick");	// one fire gem
			Assert.True(Hud.HUD_ALERT_DIALOG.activeSelf);
			Assert.Contains("> PopupDialog_GemCompositeList(Clone)]", g.Show());
			g.Run("send HUDListener onClickAlertOK", "send " + l + " onClick", "frames 1");	// six ice gems
			// Six gid 14 gems preview as a gid 18 gem, shown as Lv.2 in quality colour 1.
			Assert.Contains(d + "/NAME: " + PopupDialog_GearCommon.QualityColor[1] + "Lv.2 " + Locale.getString("SPECIAL_18"), g.Show());
			// Compositing takes all six gid 14 gems, adds one gid 18 gem and costs 200 coins,
			// taking 5000 down to 4800.
			g.Run("send " + d + " onClickComposite", "frames 1", OK, "frames 3");
			Assert.Equal(0, CountOf(14));
			Assert.Equal(1, CountOf(18));
			Assert.Equal(4800, Coins);
			g.Run("push Bag", "frames 3");	// the server agrees
			Assert.Equal(1, CountOf(18));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void CompositeFromAGroupOfSevenLeavesTheSeventhWhereTheServerHasIt()
	{
		using (var g = new Game()) {
			string d = DLG + "PopupDialog_GemComposite(Clone)", l = DLG + "PopupDialog_GemCompositeList(Clone)/SCROLLVIEW/LIST_ITEM(Clone)";
			TutorialMgr.getInstance().init(LitJson.JsonMapper.ToObject("{\"t0\":1,\"t1\":1,\"t2\":1,\"t3\":1,\"t4\":1,\"t5\":1,\"t6\":1}"));
			g.Run("send SceneEngine_MainMenu onQuickStart", "frames 60", "send SceneEngine_LevelSelection gotoScene 9", "frames 40");
			for (int i = 0; i < 2; i++)	// the second play's drops hold a seventh ice gem
				g.Run("send SceneEngine_ChallengeSelection onClickStart", "frames 90", "send SceneEngine_Challenge gotoScene 9", "frames 40");
			// With seven gid 14 gems, compositing uses six and one is left.
			g.Run("push Bag", "frames 3", "push GemComposite", "send " + d + " onClickGem1", "frames 1", "send " + l + " onClick", "frames 1");
			Assert.Equal(7, CountOf(14));
			g.Run("send " + d + " onClickComposite", "frames 1", OK, "frames 3");
			Assert.Equal(1, CountOf(14));
			Assert.Equal(1, CountOf(18));
			// Records where the leftover gem sits, then reloads the bag from the server. The same
			// index proves the local removals kept the server's order.
			int at = Bag.FindIndex(s => (int)s.m_data["gid"] == 14);
			g.Run("push Bag", "frames 3");
			Assert.Equal(at, Bag.FindIndex(s => (int)s.m_data["gid"] == 14));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void MailGivesRewardsOnceAndAnswersAFriendRequest()
	{
		using (var g = new Game()) {
			string ok = "send " + DLG + "PopupDialog_Mail(Clone) onClickOK";
			// The first mail adds 10 diamonds, taking 100 up to 110. Pushing the same mail again
			// gets the taken-reward alert.
			g.Run("push Mail 1 ev1 10 1", ok, "frames 3");
			Assert.Equal(110, Diamonds);
			g.Run("push Mail 1 ev1 10 1", ok, "frames 3");
			Assert.Equal("This reward has been taken", Hud.ALERT_TITLE.text);
			// Clears the alert and every open dialog before showing the second mail. Its OK adds
			// 500 coins, taking 5000 up to 5500.
			g.Run("send HUDListener onClickAlertOK", "send DialogMgr popAllDialogs", "push Mail 2 n2 0 2", "frames 2");
			Assert.Contains("LIST_ITEM/CONTENT: Welcome, pilot!", g.Show());
			g.Run(ok, "frames 3");
			Assert.Equal(5500, Coins);
			// Each of the three buttons on a friend request closes the mail dialog and leaves no
			// alert behind.
			foreach (string button in new[] { "onClickApprove", "onClickIgnore", "onClickOK" }) {
				g.Run("push Mail 3 f 0#10002 Rival", "frames 1");
				Assert.Contains("Rival", g.Show());
				g.Run("send " + DLG + "PopupDialog_Mail(Clone) " + button, "frames 3");
				Assert.Contains("dialogs: []", g.Show());
			}
			Assert.False(Hud.HUD_ALERT_DIALOG.activeSelf);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TestScriptPagesThroughItsText()
	{
		using (var g = new Game()) {
			// Only texts that differ from the last page are kept, so clicks past the last page add
			// nothing. Five clicks are expected to show four pages, each within PAGE_LENGTH.
			g.Run("load 12", "frames 1");
			UILabel label = Commands.find("TestScript/LABEL").GetComponent<UILabel>();
			var pages = new List<string> { label.text };
			for (int i = 0; i < 5; i++) {
				g.Run("send TestScript onClick");
				if (label.text != pages[pages.Count - 1]) pages.Add(label.text);
			}
			Assert.Equal(4, pages.Count);
			Assert.StartsWith("真正能吓到人的国产恐怖片", pages[0]);
			Assert.EndsWith("明年以后的事了…", pages[3]);
			Assert.All(pages, p => Assert.True(p.Length <= PagedDialog.PAGE_LENGTH));
		}
	}
}
