/*
 * Each test builds a Game, drives it with g.Run script commands ("push", "send", "frames"), and
 * then checks Unity objects directly. The gem filter should lay out one row for every four gems,
 * with rows 90 units apart. The payment sprite should start small, pass through a mid-size scale
 * and settle at full size. Queued screen messages should appear one at a time, in order, and all
 * be hidden at the end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The plug-in-backed jobs of the screens: a dialog's list, the dialog ease-in, the queued screen messages.
public class SceneTests
{
	[Fact]
	public void GemFilterFillsARowPerFourGemsLaidOutByCellHeight()
	{
		using (var g = new Game()) {
			// Counts the gems among Inventory.Others by their gid. More than four guarantees at
			// least two rows, so the row spacing below is really exercised.
			int gems = Inventory.getInstance().Others.Count(s => ItemManager.getInstance().isGem((int)s.m_data["gid"]));
			Assert.True(gems > 4);
			g.Run("push GemFilter", "frames 1");
			var dlg = Object.FindObjectOfType<PopupDialog_GemFilter>();
			Transform grid = dlg.SCROLLVIEW.transform;
			// Rounds the division up: 5 gems give (5+3)/4 = 2 rows, 8 give 2, and 9 give 3.
			Assert.Equal((gems + 3) / 4, grid.childCount);
			for (int i = 0; i < grid.childCount; i++)
				Assert.Equal(-90f * i, grid.GetChild(i).localPosition.y);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TheEnergyStorePaymentDialogEasesIn()
	{
		using (var g = new Game()) {
			Transform sprite = ResidentPrefabs.getInstance().PAYMENT_DIALOG_SPRITE;
			Global.getInstance().openPaymentDialog(-1, false);
			// Read before any frame runs, so this is the scale at the instant the dialog opens,
			// compared to 2 decimals.
			Assert.Equal(0.2f, sprite.localScale.x, 2);
			g.Run("frames 3");
			float mid = sprite.localScale.x;
			// The upper bound above 1 tolerates an overshoot partway through the ease.
			Assert.InRange(mid, 0.3f, 1.2f);
			g.Run("frames 15");
			Assert.Equal(Vector3.one, sprite.localScale);
		}
	}

	[Fact]
	public void ScreenMessagesShowInTurnAndHide()
	{
		using (var g = new Game()) {
			foreach (string m in new[] { "one", "two", "three", "four" }) ScreenMessageMgr.getInstance().showMessage(m);
			var shown = new List<string>();
			// Counts only active labels parented directly under ScreenMessageMgr, so inactive or
			// unrelated labels are ignored.
			System.Func<UILabel[]> active = () => Object.FindObjectsOfType<UILabel>().Where(l => l.transform.parent == ScreenMessageMgr.getInstance().transform && l.gameObject.activeSelf).ToArray();
			g.Run("frames 1");
			Assert.Equal(new[] { "one" }, active().Select(l => l.text));
			// Each text is recorded when first seen, so `shown` ends up in order of first
			// appearance across 150 frames.
			for (int i = 0; i < 150; i++) {
				g.Run("frames 1");
				foreach (UILabel l in active()) if (!shown.Contains(l.text)) shown.Add(l.text);
			}
			Assert.Equal(new[] { "one", "two", "three", "four" }, shown);
			Assert.Empty(active());
		}
	}
}
