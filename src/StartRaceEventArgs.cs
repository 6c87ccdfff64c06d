/// <summary>
/// Carries no data; GameplayManager and Racer reset their state when StartRace is raised.
/// </summary>
public class StartRaceEventArgs : System.EventArgs
{
}
