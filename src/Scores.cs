/*
 * Accumulates the run's score and turns scored events into on-screen bonus popups. ScheduleEvent
 * adds clamped, power-scaled points to the score and, only while the Effects setting is off,
 * queues a PopupEvent. Update drains that queue at most once every 800 ms, or at once when a
 * single event waits. It merges every queued MULTIKILL into one popup, or else shows the newest
 * event. LaunchEvent spawns a pooled StaticBonusText at the hook's layout and picks its sprite,
 * sound and objective combo by event type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Value type for one queued popup; each constructed instance takes a fresh eventID from a shared
/// static counter, which Update uses to find and remove the exact entry even when two events have
/// equal fields.
/// </summary>
public struct PopupEvent
{
    /// <summary>
    /// Pre-incremented in the constructor, so the first ID handed out is 1; a default-initialised
    /// struct keeps eventID 0.
    /// </summary>
    private static int CURRENT_EVENT_ID = 0;
    
    private PopupEventType type;
    private int scoreAmount;
    private int enemyCount;

    public int eventID;

    public PopupEvent(PopupEventType type, int scoreAmount, int enemyCount = 1)
    {
        this.type = type;
        this.scoreAmount = scoreAmount;
        this.enemyCount = enemyCount;
        eventID = ++CURRENT_EVENT_ID;
    }

    public PopupEventType Type
    {
        get { return type; }
    }

    public int ScoreAmount
    {
        get { return scoreAmount; }
        set { this.scoreAmount = value; }
    }

    public int EnemyCount
    {
        get { return enemyCount; }
        set { this.enemyCount = value; }
    }
}

public class Scores : MonoBehaviour
{
    private float score = 0;
    private float scoreSpeed = 0.05f;
    /// <summary>
    /// Pending popups in arrival order; Update launches from the end, so the newest non-multikill
    /// event is shown first.
    /// </summary>
    private List<PopupEvent> events = new List<PopupEvent>(10);

    public Canvas canvas;
    public RectTransform gameUIPanel;
    public RectTransform botPanel;
    public Sprite purpleStar;
    public Sprite rainbowBlock;
    public Sprite rainbowBlast;
    public Sprite nearDeath;
    public Sprite multiKill;
    public Sprite tripleKill;
    public Sprite quadraKill;
    public Sprite powerChange;
    public PlayerController playerController;
    public GameManager gameManager;
    public RectTransform staticBonusTextHook;

    private readonly int DELAY_BETWEEN_EVENTS = 800; // 800 milliseconds between events
    /// <summary>
    /// Earliest time, on the same millisecond scale as timeNow, at which Update may launch the next
    /// popup when more than one is waiting.
    /// </summary>
    private float nextEventTime = 0;
    private float timeNow;
    private long scoreAsLong;
    private long previousScore = -1;
    private List<PopupEvent> multikillEvents = new List<PopupEvent>(5);
    /// <summary>
    /// Kept as a field because PopupEvent is a struct: its setters then change this stored value in
    /// place while Update sums into it.
    /// </summary>
    private PopupEvent accumulated;
    private PopupEvent ev;
    private float nextScoreUpdate;

    /// <summary>
    /// Truncates toward zero, so a score of 12.9 reads as 12.
    /// </summary>
    public long ScoreAsLong
    {
        get { return (long) score; }
    }

    public float Score
    {
        get { return score; }
    }

    public List<PopupEvent> Events
    {
        get { return events; }
    }

    void Awake ()
    {
        
    }

    /// <summary>
    /// Points are added even when no popup is queued. Example: amount 25 is clamped to 10 and 10
    /// times the normalized color power is added; 0 or less becomes 1. The clamped amount, not the
    /// original, is stored as the event's ScoreAmount.
    /// </summary>
    public void ScheduleEvent(PopupEventType eventType, int amount, int count = 1)
    {
        amount = Mathf.Clamp(amount, 1, 10);
        AddScore(amount * PlayerData.Instance().GetNormalizedScoreColorPower());
        if (!SettingsMgr.Instance().Effects)
        {
            events.Add(new PopupEvent(eventType, amount, count));
        }
    }

    /// <summary>
    /// Copies the hook's position, anchored position, pivot and offsets onto a pooled popup so it
    /// appears where the hook sits, initialises it with the type and enemy count, then sets sprite
    /// and placement per type; a type with no case here keeps the white image and plays no sound or
    /// combo.
    /// </summary>
    void LaunchEvent(PopupEvent ev)
    {
        StaticBonusText staticBonusText = ObjectPool.Instance()
            .Spawn(ObjectPool.STATICBONUSTEXT, Vector3.zero, Vector3.zero).GetComponent<StaticBonusText>();
        // Set on each launch because the FLARES case below turns this same image transparent.
        staticBonusText.image.color = Colors.WHITE;
        staticBonusText.rectTransform.position = staticBonusTextHook.position;
        staticBonusText.rectTransform.anchoredPosition = staticBonusTextHook.anchoredPosition;
        staticBonusText.rectTransform.pivot = staticBonusTextHook.pivot;
        staticBonusText.rectTransform.offsetMin = staticBonusTextHook.offsetMin;
        staticBonusText.rectTransform.offsetMax = staticBonusTextHook.offsetMax;
        
        staticBonusText.Initialize(ev.Type, ev.EnemyCount);

        switch (ev.Type)
        {
            case PopupEventType.TIME_WARP:
                staticBonusText.image.sprite = purpleStar;
                // Shifted 1.5 world units below the hook, as CLOSE_ONE and POWER_CHANGE also do.
                staticBonusText.rectTransform.position = staticBonusTextHook.position - new Vector3(0, 1.5f, 0);
                ObjectiveMgr.Instance().OnCombo(ComboType.TIME_WARP);
                SoundMgr.Instance().PlayPopupEvent(ev.Type);
                break;
            case PopupEventType.RAINBOW_BLAST:
                staticBonusText.image.sprite = rainbowBlast;
                SoundMgr.Instance().PlayPopupEvent(ev.Type);
                break;
            case PopupEventType.RAINBOW_BLOCK:
                staticBonusText.image.sprite = rainbowBlock;
                SoundMgr.Instance().PlayPopupEvent(ev.Type);
                break;
            case PopupEventType.CLOSE_ONE:
                staticBonusText.image.sprite = nearDeath;
                staticBonusText.rectTransform.position = staticBonusTextHook.position - new Vector3(0, 1.5f, 0);
                ObjectiveMgr.Instance().OnCombo(ComboType.THAT_WAS_CLOSE);
                SoundMgr.Instance().PlayPopupEvent(ev.Type);
                break;
            case PopupEventType.POWER_CHANGE:
                staticBonusText.image.sprite = powerChange;
                staticBonusText.rectTransform.position = staticBonusTextHook.position - new Vector3(0, 1.5f, 0);
                SoundMgr.Instance().PlayPopupEvent(ev.Type);
                break;
            case PopupEventType.FLARES:
                // FLARES hides the image and repositions the popup with SetPercentY(30) instead of
                // keeping the hook's position.
                staticBonusText.image.color = Colors.ALPHA_ZERO;
                staticBonusText.rectTransform.SetPercentY(30);
                SoundMgr.Instance().PlayPopupEvent(ev.Type);
                break;
            case PopupEventType.MULTIKILL:
                // EnemyCount is the total from Update's merge: queued multikills with counts 1 and
                // 2 give 3 and the triple sprite, exactly 4 gives quadra, and any other total,
                // such as 2 or 5, falls to the generic multikill.
                if (ev.EnemyCount == 3)
                {
                    staticBonusText.image.sprite = tripleKill;
                    ObjectiveMgr.Instance().OnCombo(ComboType.TRIPLE_BLAST);
                    SoundMgr.Instance().PlayCombo(ComboType.TRIPLE_BLAST);
                }
                else if (ev.EnemyCount == 4)
                {
                    staticBonusText.image.sprite = quadraKill;
                    ObjectiveMgr.Instance().OnCombo(ComboType.QUADRA_BLAST);
                    SoundMgr.Instance().PlayCombo(ComboType.QUADRA_BLAST);
                }
                else
                {
                    staticBonusText.image.sprite = multiKill;
                    ObjectiveMgr.Instance().OnCombo(ComboType.MULTIBLAST);
                    SoundMgr.Instance().PlayCombo(ComboType.MULTIBLAST);
                }
                break;
        }
    }

    public void AddScore(float amount)
    {
        score += amount;
    }

    public void ClearEvents()
    {
        Events.Clear();
    }

    public void ResetScore()
    {
        this.score = 0;
    }

    // Update is called once per frame
    void Update()
    {
        timeNow = Time.time * 1000; // millis

        scoreAsLong = ScoreAsLong;

        if (this.events.Count > 0)
        {
            // A lone pending event bypasses the delay and launches at once; with two or more, the
            // 800 ms spacing from the previous launch applies.
            if (timeNow > this.nextEventTime || events.Count == 1)
            {
                this.nextEventTime = timeNow + DELAY_BETWEEN_EVENTS;
                multikillEvents.Clear();
                for (int i = 0; i < events.Count; i++)
                {
                    if (events[i].Type == PopupEventType.MULTIKILL)
                    {
                        multikillEvents.Add(events[i]);
                    }
                }

                // Every queued multikill is folded into one popup whose scores and enemy counts
                // are summed from zero; other event types stay queued for a later interval.
                if (multikillEvents.Count > 0)
                {
                    accumulated = new PopupEvent(PopupEventType.MULTIKILL, 0, 0);
                    // add up the multi kill events
                    for (int i = 0; i < multikillEvents.Count; i++)
                    {
                        var popev = multikillEvents[i];
                        accumulated.ScoreAmount += popev.ScoreAmount;
                        accumulated.EnemyCount += popev.EnemyCount;
                        // Matched by eventID rather than index because the copies in
                        // multikillEvents keep no positions while events shrinks.
                        for (int j = events.Count - 1; j >= 0; j--)
                        {
                            if (events[j].eventID == popev.eventID)
                            {
                                events.RemoveAt(j);
                                break;
                            }
                        }
                    }

                    LaunchEvent(accumulated);
                }
                else if (events.Count > 0)
                {
                    // Takes the last, newest entry and then removes it by ID; older entries wait
                    // for later intervals.
                    ev = events[events.Count - 1];
                    LaunchEvent(ev);
                    for (int j = events.Count - 1; j >= 0; j--)
                    {
                        if (events[j].eventID == ev.eventID)
                        {
                            events.RemoveAt(j);
                            break;
                        }
                    }
                }
            }
        }
    }

    public void ToggleActive(bool toggle)
    {
        gameObject.SetActive(toggle);
    }
}
