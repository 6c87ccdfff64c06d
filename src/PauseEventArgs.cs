/// <summary>
/// Carries OnPause's flag; GameplayManager pauses the same way whether SmoothPause is true or
/// false.
/// </summary>
public class PauseEventArgs : System.EventArgs
{
    public bool SmoothPause { get; set; }
}
