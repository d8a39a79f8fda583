using Xunit;

public class SignInTests
{
	[Fact]
	public void FirstRunSignsUpAndShowsTheMainMenu()
	{
		using (var g = new Game()) {
			Assert.Equal("10001", GameDataSerializer.getInstance().UserID);
			Assert.Contains("HUD_MAIN_MENU_OP_TIP", g.Show());
			Assert.Empty(UnityEngine.Engine.Errors);
		}
	}
}
