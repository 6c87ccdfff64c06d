/// <summary>
/// Passes OnInitializeOpponent's time bounds and odds on unchecked, so TimeMin can exceed TimeMax.
/// </summary>
public class InitializeOpponentEventArgs : System.EventArgs
{
    public float TimeMin { get; set; }
    public float TimeMax { get; set; }
    public int Odds { get; set; }
}
