/*
 * Runs a full-screen transition. InitializeAndShow styles the panel from the variant matching a
 * LoadingType. Execute then fades the panel in, calls the load callback while the screen is
 * covered, forces a garbage collection, waits extraDelay and fades out before calling onComplete.
 * blocksRaycasts doubles as the busy flag: it is set when a transition starts and cleared only
 * after onComplete runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.Events;

[System.Serializable]
public class LoadingTypeVariant
{
    public LoadingType type;
    public Sprite icon;
    public Color32 bgColor;
    public Color32 circle2Color;
    public Color32 circle3Color;
    public Color32 loadingTextColor;
}

public class LoadingPanel : MonoBehaviour
{ 
    public Color32 loadingTextColor;
    private CanvasGroup canvasGroup;

    public LoadingTypeVariant[] variants;
    public Image circle1;
    public Image circle2;
    public Image circle3;
    public Image icon;
    public Image background;
    public TextMeshProUGUI loadingText;


    private LoadingType type;
    private UnityAction loadAction;
    private UnityAction onCompleteAction;

    private float fadeTime = 1f;
    private float extraDelay = 1f;

    private Ease easeIn = Ease.OutSine;
    private Ease easeOut = Ease.InSine;
    private void Awake()
    {
        this.canvasGroup = GetComponent<CanvasGroup>();

        // Hidden and click-through until a transition begins.
        this.canvasGroup.interactable = false;
        this.canvasGroup.blocksRaycasts = false;
        this.canvasGroup.alpha = 0f;
    }

    public void InitializeAndShow(UnityAction load, UnityAction onComplete, float extraDelay = 1f, float fadeTime = 0.5f)
    {
        // Integer Random.Range excludes the upper bound, so one of the first eight LoadingType
        // values is picked; this overload's default fadeTime is 0.5 rather than 0.9.
        this.InitializeAndShow((LoadingType)UnityEngine.Random.Range(0, 8), load, onComplete, extraDelay, fadeTime);
    }

    public void InitializeAndShow(LoadingType type, UnityAction load, UnityAction onComplete, float extraDelay = 1f, float fadeTime = 0.9f)
    {
        // If a transition is already running, the request skips the animation and runs load and
        // then onComplete at once.
        if (this.canvasGroup.blocksRaycasts)
        {
            load();
            onComplete();
            return;
        }

        this.type = type;
        this.loadAction = load;
        this.onCompleteAction = onComplete;
        this.fadeTime = fadeTime;
        this.extraDelay = extraDelay;
        var variant = this.FindVariant(type);
        this.background.color = variant.bgColor;
        this.circle1.color = variant.bgColor;
        this.circle2.color = variant.circle2Color;
        this.circle3.color = variant.circle3Color;
        this.icon.sprite = variant.icon;
        this.loadingText.faceColor = variant.loadingTextColor;

        this.Execute();
    }

    void Execute()
    {
        // Moved to the end of its siblings so it draws over the rest of the canvas.
        this.transform.SetAsLastSibling();
        this.canvasGroup.blocksRaycasts = true;

        SoundMgr.Instance().PlayEpicSwoosh();

        this.canvasGroup.DOFade(1f, fadeTime).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            // load runs only once alpha reaches 1, so changes happen behind the cover.
            loadAction();
            System.GC.Collect();

            this.canvasGroup.DOFade(0f, fadeTime).SetEase(Ease.OutExpo).SetDelay(extraDelay).OnComplete(() =>
            {
                this.onCompleteAction();
                this.canvasGroup.blocksRaycasts = false;
            });
        });
    }

    private LoadingTypeVariant FindVariant(LoadingType type)
    {
        for(int i = 0; i < this.variants.Length; ++i)
        {
            if(this.variants[i].type == type)
            {
                return this.variants[i];
            }
        }

        // A type with no matching variant gets a random variant.
        return this.variants[UnityEngine.Random.Range(0, this.variants.Length)];
    }
}
