// The payment dialog, Google Play and App Store purchases (unpaid), the credited path.
using Prime31;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// Shorthand for the resident prefab holder these assertions read.
	/// </summary>
	static ResidentPrefabs P { get { return ResidentPrefabs.getInstance(); } }

	[Fact]
	public void PaymentDialogShowsTheSixTiers()
	{
		using (var g = new Game()) {
			// "show" returns a text dump of the screen, which the Contains checks search.
			string s = g.Run("send Global openPaymentDialog", "frames 2", "show");
			Assert.True(P.HUD_PAYMENT.activeSelf);
			// 100 is the starting diamond balance that every purchase test below expects to stay
			// unchanged.
			Assert.Contains("PAYMENT_DIAMOND_CURRENT_NUM: 100", s);
			Assert.Contains("PAYMENT_DIAMOND_NUM_1: 60", s);
			Assert.Contains("PAYMENT_DIAMOND_NUM_6: 6480", s);
			Assert.Contains("PAYMENT_DIAMOND_PRICES_0: 0.99", s);
			Assert.Contains("PAYMENT_DIAMOND_PRICES_5: 99.99", s);
		}
	}

	[Fact]
	public void PaymentDialogWithoutBillingAlertsInstead()
	{
		using (var g = new Game()) {
			// Switches billing off before the dialog opens. The finally block turns it back on, so
			// a failing assertion still leaves billing supported for later tests.
			GooglePlay.OnBillingNotSupported("no service");
			try {
				g.Run("send Global openPaymentDialog");
				Assert.False(P.HUD_PAYMENT.activeSelf);
				Assert.Equal(Locale.getString("IAB_BILLING_NOT_SUPPORTED"), P.ALERT_TITLE.text);
			} finally {
				GooglePlay.OnBillingSupported();
			}
		}
	}

	[Fact]
	public void GooglePlayPurchaseEndsUnpaid()
	{
		using (var g = new Game()) {
			g.Run("send Global openPaymentDialog", "send Global onClickBuyDiamonds 2", "frames 3");
			Assert.True(P.HUD_ALERT_DIALOG.activeSelf);
			Assert.Contains("OnPurchaseFailed(): ", P.ALERT_TITLE.text);
			Assert.Contains("diamond_set_3", P.ALERT_TITLE.text);
			// A failed purchase must clear the purchasing flag and leave the balance at 100.
			Assert.False(GooglePlay.IsPurchasing);
			Assert.Equal(100, GameDataSerializer.L("Diamonds"));
		}
	}

	// A purchase the store reports paid still goes to the server, which refuses it; the leftover
	// owned purchase is consumed before the next attempt, which ends unpaid again.
	[Fact]
	public void PaidPurchaseIsVerifiedByTheServerAndRefused()
	{
		using (var g = new Game()) {
			g.Run("send Global openPaymentDialog", "send Global onClickBuyDiamonds 0");
			// Dismisses the alert from the first attempt before the store's paid report arrives.
			g.Run("send HUDListener onClickAlertOK");
			// Reports a paid purchase with an empty JSON receipt and a signature, which is then
			// sent on to the server.
			GoogleIABManager.reportPaidPurchase("diamond_set_1", "{}", "sig");
			g.Run("frames 3");
			Assert.StartsWith("Buy diamonds failed! ", P.ALERT_TITLE.text);
			Assert.Equal(100, GameDataSerializer.L("Diamonds"));
			// The second attempt on the same tier ends in the ordinary unpaid failure, without an
			// error.
			g.Run("send HUDListener onClickAlertOK", "send Global onClickBuyDiamonds 0", "frames 3");
			Assert.Contains("OnPurchaseFailed(): ", P.ALERT_TITLE.text);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void AppStorePurchaseEndsInGoOnFail()
	{
		// The "IPhonePlayer" platform routes the purchase through AppStore instead of GooglePlay.
		using (var g = new Game("IPhonePlayer")) {
			g.Run("send Global openPaymentDialog", "send Global onClickBuyDiamonds 3", "frames 2");
			Assert.True(P.HUD_PAYMENT_FAILED.activeSelf);
			// After a failure the mask and the busy indicator must both be hidden, so the screen
			// is usable again.
			Assert.False(P.HUD_PAYMENT_MASK.activeSelf);
			Assert.False(P.EXCLUSIVE_OP_INDICATOR.activeSelf);
			Assert.False(AppStore.IsPurchasing);
			Assert.Equal("3", AppStore.LastTier);
			Assert.Equal(100, GameDataSerializer.L("Diamonds"));
		}
	}

	// Only this call reaches the credited path: the server never answers a purchase with S|.
	[Fact]
	public void CreditedPurchaseUpdatesDiamondsAndAsksToBindTheAccount()
	{
		using (var g = new Game()) {
			g.Run("send Global openPaymentDialog");
			// The balance is replaced by the number after the bar (160), not added to 100. Both
			// diamond labels show it.
			Global.getInstance().onBuyDiamondsSucceeded("S|160");
			Assert.Equal(160, GameDataSerializer.L("Diamonds"));
			Assert.Equal("160", P.PAYMENT_DIAMOND_CURRENT_NUM.text);
			Assert.Equal("160", P.HUD_DIAMOND_NUMBER.text);
			Assert.Equal(Locale.getString("ACCOUNT_BINDING_TIPS"), P.ALERT_TITLE.text);
			// The success message only turns up in the screen dump after a few more frames.
			Assert.Contains(Locale.getString("ALERT_PURCHASE_SUCCEEDED"), g.Run("frames 3", "show"));
		}
	}
}
