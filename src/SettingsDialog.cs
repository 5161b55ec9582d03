/*
 * Button handlers for the settings screen: show and hide go through the linked UIPanel, the
 * connect button starts a Facebook login, credits opens a generic dialog whose two buttons run
 * empty callbacks, and the last handler opens an external page.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialog : MonoBehaviour
{
    public UIPanel uIPanel;

    public void Show()
    {
        uIPanel.Show();
    }

    public void Hide()
    {
        uIPanel.Hide();
    }

    public void ConnectFacebookClicked()
    {
        FacebookMgr.Instance().Login();
    }

    public void CreditsClicked()
    {
        GenericDialog dialog = DialogMgr.Instance().CreateGeneric();
        dialog.Title("credits");
        dialog.Message("Special thanks to:\n\nsample_sound_maker (freesound.org)");
        dialog.LeftButton("ok", () => { });
        dialog.RightButton("back", () => { });
        dialog.Show();
    }

    public void PoweredByClicked()
    {
        Application.OpenURL("https://studio.example");
    }
}
