/*
 * Checks the first launch screen and the one-time reward for updating, by starting the game
 * through Harness and reading screen text and userData.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchShowsGalleryBarAndWelcome()
	{
		Harness.Start();
		string shown = Harness.Run("wait 3", "show");
		Assert.Contains("[ScreenMain]", shown);
		Assert.Contains("TextMoney: $2,000", shown);
		Assert.Contains("TextLevel: 1", shown);
		Assert.Contains("IMPORTANT MESSAGE", shown);
		Assert.Empty(UnityEngine.Player.exceptions);
	}

	[Fact]
	public void UpdatePopupPaysAThousand()
	{
		string device = Harness.Start();
		Harness.Run("wait 3", "tap ScreenPopup/PanelArea/gang1/btn1");
		// Relaunching the same device with a new version triggers the update popup.
		Harness.Start(device, "1.1");
		Harness.Run("wait 3");
		Assert.Contains("Thank you for updating", Harness.Run("show"));
		Harness.Run("tap ScreenPopup/PanelArea/gang1/btn1");
		// Start 2000 plus the 1000 reward gives 3000.
		Assert.Equal(3000, Common.userData.money);
	}
}
