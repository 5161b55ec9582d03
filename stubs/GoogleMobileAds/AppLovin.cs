// Stand-in for the AppLovin SDK's Unity class that the ad mediation calls: set-up and mute only.
public static class AppLovin
{
    public static void InitializeSdk()
    {
    }

    public static void SetMuted(string muted)
    {
    }
}
