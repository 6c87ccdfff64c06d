/// <summary>
/// An empty argument type, created anew each time SelectToPlay is raised.
/// </summary>
public class SelectToPlayEventArgs : System.EventArgs
{
}
