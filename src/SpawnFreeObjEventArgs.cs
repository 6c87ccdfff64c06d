/// <summary>
/// Query object of OnSpawnFreeObj: handlers set LaneIni, and the caller reads it back.
/// </summary>
public class SpawnFreeObjEventArgs : System.EventArgs
{
    public Lane LaneIni { get; set; }
}
