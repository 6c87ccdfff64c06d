/// <summary>
/// Query object of OnNextLane: listeners read CurrentLane and Action and write NewLane.
/// </summary>
public class NextLaneEventArgs : System.EventArgs
{
    public Lane CurrentLane { get; set; }
    public InputAction Action { get; set; }
    public Lane NewLane { get; set; }
}
