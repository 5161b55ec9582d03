/*
 * Plain data for one reward: its kind, amount and, for colour power, the enemy type whose colour
 * it uses.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using static GameData;
using static GlobalAssets;

public class Gift
{
    public int count;

    public GiftType giftType;

    public EnemyType enemyType;

    public Gift(GiftType giftType, int count, EnemyType enemyType = EnemyType.BLUE)
    {
        this.giftType = giftType;
        this.count = count;
        this.enemyType = enemyType;
    }
}
