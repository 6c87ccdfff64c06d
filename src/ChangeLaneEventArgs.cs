// Carries the lane of PlayerChangeLane and of OpponentRandomChangeLane.
public class ChangeLaneEventArgs : System.EventArgs
{
    public Lane Lane { get; set; }
}
