/// <summary>
/// Carries the transform and the BackHit flag given to EventManager.OnOpponentHit.
/// </summary>
public class OpponentHitEventArgs : System.EventArgs
{
    public UnityEngine.Transform MyTransform { get; set; }
    public bool BackHit { get; set; }
}
