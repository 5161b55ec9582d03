/*
 * Declares two enums in one namespace: NotificationExecuteMode with three modes from Inexact to
 * ExactAndAllowWhileIdle, and NotificationIcon with twenty-four icon names.
 */
namespace Assets.SimpleAndroidNotifications
{
    using UnityEngine;

    /// <summary>
    /// Inexact has ordinal 0, so it is the default value.
    /// </summary>
    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle
    }

    public enum NotificationIcon
    {
        Bell,
        Biohazard,
        Clock,
        Cloud,
        Coin,
        Crown,
        Diamond,
        Dollar,
        Event,
        Gear,
        Heart,
        Message,
        Power,
        Return,
        Save,
        Search,
        Skull,
        Star,
        Sync,
        Wrench,
        Gift,
        Multikill,
        LumosCurrency,
        LumosLogo
    }
}
