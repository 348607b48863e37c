/*
 * Checks the car shop: buying with coins or in-app purchases, choosing a car and keeping it across
 * restarts, the shop badge, and the rate, share and leaderboard buttons. ShowCar opens the shop
 * and scrolls to a car by position, then waits for the scroll to settle. Purchases are completed
 * through CompletePurchase on UnityPurchasing, and ownership is read from PlayerPrefs keys named
 * after car images.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    static void ShowCar(Play play, int index)
    {
        // Position 1 is the second car, whose image is ImageCar2 and whose price is 100 coins.
        play.Run("click GameManager.ShowShop", "click Scrollview.GoToButton " + index, "wait 1");
    }

    [Fact]
    public void ACarIsBoughtChosenAndKept()
    {
        using (Play play = new Play().Launch())
        {
            // 150 coins cover the 100-coin car and leave 50.
            GameManager.Instance.OnCoin(150);
            ShowCar(play, 1);
            Assert.Equal(new[] { "100", "$0.99" }, new[] { Play.Text("buttonBuyCoin"), Play.Text("buttonBuyInApp") });
            Assert.False(Play.Shown("buttonPlay"));
            // Starting an in-app purchase that is never completed leaves the car locked and shows
            // a notice.
            play.Run("click GameManager.BuyInApp");
            Assert.Equal("You do not buy this package", Play.Text("textNotification"));
            Assert.True(Scrollview.Instance.imageCar.isBlock && Play.Shown("buttonBuyCoin"));
            play.Run("click GameManager.BuyCoin");
            Assert.True(Play.Shown("buttonPlay") && !Play.Shown("buttonBuyCoin"));
            Assert.Equal("50", Play.Text("textCoin"));
            // Choosing the car replaces the first car in the scene and closes the shop.
            play.Run("click GameManager.SelectCar_Play");
            Assert.True(Play.Shown("Car2(Clone)") && Play.Named("Car1(Clone)") == null && !Play.Shown("panelShop"));
            // Coins, the chosen car and its image all survive the restart.
            play.Launch();
            Assert.Equal("50", Play.Text("textCoin"));
            Assert.True(Play.Shown("Car2(Clone)"));
            play.Run("click GameManager.ShowShop", "wait 1");
            Assert.Equal("ImageCar2", Scrollview.Instance.imageCar.strImageCar);
            Assert.True(Play.Shown("buttonPlay"));
            play.Run("click GameManager.CancelShop");
            Assert.False(Play.Shown("panelShop"));
        }
    }

    [Fact]
    public void PurchasesUnlockOnlyWhatIsPaidFor()
    {
        using (Play play = new Play().Launch())
        {
            // 99 coins are one short of the price, so buying with coins changes nothing.
            GameManager.Instance.OnCoin(99);
            ShowCar(play, 1);
            play.Run("click GameManager.BuyCoin");
            Assert.Equal("99", Play.Text("textCoin"));
            Assert.True(Scrollview.Instance.imageCar.isBlock && !PlayerPrefs.HasKey("ImageCar2"));
            // Completing another car's product unlocks only that car, not the one on screen.
            UnityPurchasing.CompletePurchase(IAPManager.IAP3);
            Assert.Equal(1, PlayerPrefs.GetInt("ImageCar3"));
            Assert.True(Scrollview.Instance.imageCar.isBlock && !Play.Shown("buttonPlay"));
            UnityPurchasing.CompletePurchase(IAPManager.IAP2);
            Assert.True(!Scrollview.Instance.imageCar.isBlock && Play.Shown("buttonPlay"));
        }
    }

    [Fact]
    public void TheShopBadgeShowsWhileALockedCarIsAffordable()
    {
        using (Play play = new Play().Launch())
        {
            // After the restart 99 coins afford no locked car, so the badge is off.
            GameManager.Instance.OnCoin(99);
            play.Launch();
            Assert.False(Play.Named("buttonShop").transform.GetChild(0).gameObject.activeSelf);
            // One more coin reaches 100, and GameContinue refreshes the badge.
            GameManager.Instance.OnCoin(1);
            GameManager.Instance.GameContinue();
            Assert.True(Play.Named("buttonShop").transform.GetChild(0).gameObject.activeSelf);
            // Owning car 2 turns the badge off again at the same 100 coins.
            PlayerPrefs.SetInt("ImageCar2", 1);
            GameManager.Instance.GameContinue();
            Assert.False(Play.Named("buttonShop").transform.GetChild(0).gameObject.activeSelf);
        }
    }

    [Fact]
    public void RateShareAndLeaderboardReachTheStoreAndTheHelper()
    {
        using (Play play = new Play().Launch())
        {
            // Signing in to the leaderboard happens at launch, before any click.
            Assert.Contains("GameHelper.authenLeaderboard(" + Config.LEADER_ID + ")", play.Output);
            Assert.Contains("OpenURL " + Config.LINK_APP, play.Printed("click GameManager.RateApp"));
            Assert.Contains("GameHelper.ShareText(" + Config.LINK_APP + ")", play.Printed("click GameManager.ShareBtnPress"));
            Assert.Contains("GameHelper.ShowLeaderboard()", play.Printed("click GameManager.Leadboard"));
            // The shared picture is a screenshot saved in the data folder.
            string shot = Path.Combine(play.Data, "screenshot.jpg");
            Assert.Contains("GameHelper.ShareFBImage(" + shot + ", " + Config.LINK_APP + ", " + Config.NAME_APP + ")", play.Printed("click GameManager.ShareFacebook"));
        }
    }
}
