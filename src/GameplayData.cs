// The race's state, which the race's scripts read; GameplayManager keeps it from the events.
public static class GameplayData
{
    public static Character Player;
    public static bool Playing;
    public static bool Pause;
    /// <summary>
    /// Starts true, unlike the other flags, before any race begins.
    /// </summary>
    public static bool Offgame = true;
    public static bool IsTurboEnabled;
    public static bool IsTurboEnding;
    public static int ComboAmount;
    public static float RaceTime;
}
