// The rules the item dialogs rest on: the bag reply and bag indices, level drops, gear holes, gems and
// attributes, and paging a long text.
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

public class ItemTests
{
	const string GEAR = "{\"type\":0,\"gid\":3,\"qa\":1,\"lv\":1,\"a0\":0,\"v0\":2.0";

	[Fact]
	public void BagReplyKeepsBagOrderAndIndicesFollowRemovals()
	{
		Inventory inv = Inventory.getInstance();
		inv.deserializeBag("S|32|[" + GEAR + "},{\"type\":1,\"gid\":14},{\"type\":1,\"gid\":6}]");
		Assert.Equal(32, inv.CellCount);
		Assert.Single(inv.Gears);
		Assert.Equal(new[] { 14, 6 }, inv.Others.ConvertAll(s => (int)s.m_data["gid"]));
		int gem = inv.Others[0].m_index, booster = inv.Others[1].m_index;
		Assert.Equal(2, inv.getIndexInBag(booster));
		inv.destroySpecial(gem);
		Assert.Equal(1, inv.getIndexInBag(booster));	// the server's index after its removal too
		Assert.Equal(-1, inv.getIndexInBag(gem));
		inv.setOther(JsonMapper.ToObject("{\"type\":1,\"gid\":7}"), booster);
		Assert.Equal(7, (int)inv.Specials[1].m_data["gid"]);
		inv.deserializeBag("F|Try again later");	// a failed reply leaves the bag as it was
		Assert.Equal(2, inv.Specials.Count);
		Assert.Equal(32, inv.CellCount);
	}

	[Fact]
	public void LevelDropsGoToMonstersOrTheBossAndIntoTheBagOnce()
	{
		Inventory inv = Inventory.getInstance();
		inv.deserializeBag("S|30|[]");
		inv.TutorialCastGear = false;
		inv.deserializeGeneratedSpecials("[{\"type\":1,\"gid\":2},{\"type\":1,\"gid\":3,\"bd\":1}]", "[" + GEAR + ",\"bd\":1}," + GEAR + ",\"bd\":1}," + GEAR + ",\"bd\":1}]");
		Assert.Equal(0, inv.MonsterSpecialDrop);
		Assert.Equal(1, inv.BossSpecialDrop);
		Assert.Equal(-1, inv.MonsterGearDrop);
		Assert.Equal(2, inv.BossGearDrop);
		Assert.Equal(3, inv.BossGearDrop);	// a boss's extra gears are other drops
		inv.pickUpGenerated(0);
		inv.pickUpGenerated(0);
		Assert.Single(inv.Specials);
		Assert.Equal(-1, inv.MonsterSpecialDrop);
		inv.TutorialCastGear = true;	// the tutorial lets a monster drop the boss's gear
		Assert.Equal(4, inv.MonsterGearDrop);
		inv.pickUpGenerated(4);
		Assert.False(inv.TutorialCastGear);
		Assert.Equal(2, inv.Gears.Count + inv.Others.Count);
	}

	[Fact]
	public void GearHolesGemsAndAttributesReadFromItsData()
	{
		JsonData d = JsonMapper.ToObject("{\"type\":0,\"gid\":1,\"qa\":2,\"a0\":0,\"v0\":3.5,\"a1\":4,\"v1\":2.0,\"g0\":14,\"g1\":15,\"g3\":16}");
		Assert.Equal(0, PopupDialog_GearCommon.getGearHoleCount(d));
		d["h"] = 4;
		Assert.Equal(4, PopupDialog_GearCommon.getGearHoleCount(d));
		Assert.Equal(2, PopupDialog_GearCommon.getGearGemCount(d));	// gems fill the holes in order: g3 past a gap is not counted
		var labels = new List<UILabel>();
		for (int i = 0; i < 3; i++) labels.Add(new GameObject("l" + i).AddComponent<UILabel>());
		UILabel score = new GameObject("score").AddComponent<UILabel>();
		PopupDialog_GearCommon.updateAttributes(d, score, labels);
		Assert.Equal(Locale.getString("ATTRIBUTE_NAME_1") + " +3", labels[0].text);
		Assert.Equal(Locale.getString("ATTRIBUTE_NAME_5") + " +2", labels[1].text);
		Assert.False(labels[2].gameObject.activeSelf);
		Assert.Equal("5", score.text);
	}

	[Fact]
	public void PagedTextBreaksAtBlankLinesThenSpacesThenPageLength()
	{
		UILabel label = new GameObject("words").AddComponent<UILabel>();
		var pd = new PagedDialog();
		string word = new string('x', PagedDialog.PAGE_LENGTH + 20);
		pd.init(label, "  First page.\n\nSecond " + word + " ");
		var pages = new List<string>();
		while (pd.gotoNextPage()) pages.Add(label.text);
		Assert.Equal(new[] { "First page.", "Second", word.Substring(0, PagedDialog.PAGE_LENGTH), new string('x', 20) }, pages);
		Assert.Equal(new string('x', 20), label.text);	// the last page stays
		pd.init(label, null);
		Assert.False(pd.gotoNextPage());
	}
}
