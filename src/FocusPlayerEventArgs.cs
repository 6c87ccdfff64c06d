/// <summary>
/// Carries the FocusedPlayer number given to OnFocusPlayer to the FocusPlayer listeners.
/// </summary>
public class FocusPlayerEventArgs : System.EventArgs
{
    public int FocusedPlayer { get; set; }
}
