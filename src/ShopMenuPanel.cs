/*
 * Opens and closes the shop: Show sets the points particle lifetime multiplier to 1, scales the
 * player for the shop page, shows the panel, hides the ad banner and the modules panel, and plays
 * a popup sound; Hide sets that multiplier to 0 and hides the panel.
 */
using UnityEngine;

public class ShopMenuPanel : MonoBehaviour
{
    public UIPanel uIPanel;
    public ParticleSystem pointsParticleSystem;
    public PlayerController player;

    public void Show()
    {
        ParticleSystem.MainModule pointsPSMain = pointsParticleSystem.main;
        pointsPSMain.startLifetimeMultiplier = 1;
        player.ScaleToShopPage();
        uIPanel.Show();
        AdmobManager.Instance().ToggleBanner(false);
        ModulesPanel.Instance().HidePanel(0.5f);
        SoundMgr.Instance().PlayTextPopup(1f);
    }

    public void Hide()
    {
        ParticleSystem.MainModule pointsPSMain = pointsParticleSystem.main;
        pointsPSMain.startLifetimeMultiplier = 0;
        uIPanel.Hide();
        SoundMgr.Instance().PlayTextPopup(1f);
    }
}
