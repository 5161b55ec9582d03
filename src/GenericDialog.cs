/*
 * A pooled dialog whose title, message and two buttons the caller fills before Show. Button
 * actions are added as listeners and cleared on each spawn. Hide animates the panel out and then
 * returns the object to the pool, and Escape closes only the topmost fully visible dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class GenericDialog : PoolableObject
{
    public UIPanel uIPanel;

    public TextMeshProUGUI title;

    public TextMeshProUGUI message;

    public TextMeshProUGUI leftButtonText;

    public TextMeshProUGUI rightButtonText;

    public Button leftButton, rightButton, closeButton;

    public void Title(string title)
    {
        this.title.text = title;
    }

    public void Message(string message)
    {
        this.message.text = message;
    }

    public override void OnSpawned()
    {
        // Pooled instances are reused, so without this, actions from an earlier use would fire as
        // well.
        leftButton.onClick.RemoveAllListeners();
        rightButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    public void LeftButton(string text, UnityAction action, bool hideOnClick = true)
    {
        leftButtonText.text = text;
        leftButton.onClick.AddListener(action);
        if (hideOnClick)
            leftButton.onClick.AddListener(() => Hide());
    }

    public void RightButton(string text, UnityAction action, bool hideOnClick = true)
    {
        rightButtonText.text = text;
        rightButton.onClick.AddListener(action);
        if (hideOnClick)
            rightButton.onClick.AddListener(() => Hide());
        // The close button gets its Hide listener only here, so it does nothing unless RightButton
        // is called.
        closeButton.onClick.AddListener(() => Hide());
    }

    public void Show()
    {
        uIPanel.Show(null, true);
        SoundMgr.Instance().PlayTextPopup();
    }

    public void Hide()
    {
        uIPanel.Hide( () =>
        {
            ObjectPool.Instance().Despawn(transform);
        }
        , true);
        SoundMgr.Instance().PlayTextPopup();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Requiring the last sibling means only the dialog drawn on top reacts when several
            // are open.
            if (uIPanel.IsFullyVisible
                && transform.parent != null
                && transform.GetSiblingIndex() + 1 == transform.parent.childCount)
                Hide();
        }
    }
}
