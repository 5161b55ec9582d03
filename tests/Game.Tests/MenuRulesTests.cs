/*
 * Checks the profile shop's pricing rules through saved preferences. Each test seeds crystals and
 * levels in PlayerPrefs, opens the profile, presses buy buttons through Do, then reads the saved
 * counts and the crystal balance back. A refused purchase shows up as an unchanged key and an
 * unchanged balance. The paid-pack test grants goods only because
 * UnityPurchasing.TestPayNextPurchase is set before each press.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuRulesTests : GameTest
{
    /// <summary>
    /// The crystals must be stored before Launch, which builds the scene from the saved prefs; the
    /// six-second wait lets the menu come up before the profile button is pressed.
    /// </summary>
    void OpenProfile(float crystals)
    {
        PlayerPrefs.SetFloat("PLAYER_SCORE", crystals);
        Launch();
        Do("wait 6", "press MenuCube.ProfileClicked", "wait 1");
    }

    [Fact]
    public void UpgradesChargeTheirLadderPricesAndStopAtTheCap()
    {
        PlayerPrefs.SetInt("PLAYER_SPEED", 5);
        PlayerPrefs.SetInt("PLAYER_FLARES", 5);
        OpenProfile(1000000);
        // Starting at level 5 with ample crystals, only two of the three presses of each upgrade
        // go through, so the balance loses exactly four ladder prices and both levels stop at 7.
        for (int i = 0; i < 3; i++) Do("press ProfileMenuPanel.BuyPlayerSpeedClicked", "press ProfileMenuPanel.BuyPlayerFlaresClicked");
        Assert.Equal(7, PlayerPrefs.GetInt("PLAYER_SPEED"));
        Assert.Equal(7, PlayerPrefs.GetInt("PLAYER_FLARES"));
        Assert.Equal(1000000f - 65950 - 148000 - 84950 - 182500, PlayerPrefs.GetFloat("PLAYER_SCORE"));
    }

    [Fact]
    public void OutfitsAreSoldOnceAndNothingIsSoldWithoutEnoughCrystals()
    {
        PlayerPrefs.SetInt("PLAYER_SPEED", 4);
        PlayerPrefs.SetInt("PLAYER_FLARES", 4);
        // 13700 crystals: the rainbow star outfit at 6800 leaves 6900, and the second press on the
        // owned outfit charges nothing.
        OpenProfile(2 * 6800 + 100);
        Do("press ProfileMenuPanel.BuyBodyOutfitClicked");   // the standard outfit is owned already
        for (int i = 0; i < 4; i++) Do("press ProfileMenuPanel.NextBodyOutfitClicked");
        Do("press ProfileMenuPanel.BuyBodyOutfitClicked", "press ProfileMenuPanel.BuyBodyOutfitClicked");
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_BODY_OUTFIT_RAINBOW_STAR"));
        Assert.Equal(6900f, PlayerPrefs.GetFloat("PLAYER_SCORE"));

        // With 6900 left, the next outfit and both level-4 upgrades are all refused, so every key
        // and the balance stay as they were.
        Do("press ProfileMenuPanel.NextBodyOutfitClicked", "press ProfileMenuPanel.BuyBodyOutfitClicked",
            "press ProfileMenuPanel.BuyPlayerSpeedClicked", "press ProfileMenuPanel.BuyPlayerFlaresClicked");
        Assert.Equal(0, PlayerPrefs.GetInt("PLAYER_BODY_OUTFIT_POLY_TRIANGLE"));
        Assert.Equal(4, PlayerPrefs.GetInt("PLAYER_SPEED"));
        Assert.Equal(4, PlayerPrefs.GetInt("PLAYER_FLARES"));
        Assert.Equal(6900f, PlayerPrefs.GetFloat("PLAYER_SCORE"));
    }

    [Fact]
    public void ColourPowersCostMoreAsTheyGrowAndCubicallyAboveTen()
    {
        PlayerPrefs.SetFloat("PLAYER_SCORECOLORPOWER_RED", 10);
        // 1589 crystals: blue costs 20 then 29, and red goes from 10 to 12 at 96 and 1386, leaving
        // 58, one short of yellow's 59.
        OpenProfile(20 + 29 + 96 + 1386 + 58);
        Do("press ProfileMenuPanel.BuyColorPowerClicked 0", "press ProfileMenuPanel.BuyColorPowerClicked 0",
            "press ProfileMenuPanel.BuyColorPowerClicked 3", "press ProfileMenuPanel.BuyColorPowerClicked 3",
            "press ProfileMenuPanel.BuyColorPowerClicked 6");
        Assert.Equal(5f, PlayerPrefs.GetFloat("PLAYER_SCORECOLORPOWER_BLUE"));
        Assert.Equal(12f, PlayerPrefs.GetFloat("PLAYER_SCORECOLORPOWER_RED"));
        Assert.False(PlayerPrefs.HasKey("PLAYER_SCORECOLORPOWER_YELLOW"));   // 59 for 58 crystals
        Assert.Equal(58f, PlayerPrefs.GetFloat("PLAYER_SCORE"));
    }

    [Fact]
    public void EachPaidPackGrantsItsOwnGoods()
    {
        Launch();
        Do("wait 6", "press MenuCube.ProfileClicked", "wait 1", "press UIManager.ProfileShopClicked", "wait 1");
        foreach (string pack in new[] { "BlocksPack", "BigBlocksPack", "BlastsPack", "BigBlastsPack", "SmallCrystals", "MediumCrystals", "BigCrystals" })
        {
            // The flag is set before every press, so each of the seven packs is paid.
            UnityPurchasing.TestPayNextPurchase = true;
            Do("press ShopManager.Buy" + pack);
        }
        Assert.Equal(18, PlayerPrefs.GetInt("PLAYER_TIME_WARPS"));
        Assert.Equal(18, PlayerPrefs.GetInt("PLAYER_RAINBOW_BLASTS"));
        Assert.Equal(360000f, PlayerPrefs.GetFloat("PLAYER_SCORE"));
        Assert.Equal(0, PlayerPrefs.GetInt("PLAYER_HASPREMIUM"));
    }
}
