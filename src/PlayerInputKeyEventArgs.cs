/// <summary>
/// Carries the InputAction given to EventManager.OnPlayerInputKey to the PlayerInputKey listeners.
/// </summary>
public class PlayerInputKeyEventArgs : System.EventArgs
{
    public InputAction InputAction { get; set; }
}
