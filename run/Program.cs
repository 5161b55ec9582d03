/*
 * Builds the scene, runs host commands read from standard input, then saves preferences; a
 * command-line flag first marks a launch from a notification.
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (Array.IndexOf(args, "--from-notification") >= 0)
            Assets.SimpleAndroidNotifications.NotificationManager.OpenedFromNotification = true;
        Scene.Build();
        Host.Run(Console.In);
        PlayerPrefs.Save();
    }
}
