/// <summary>
/// Race setting, land or air; the camera's speed-up values differ per environment.
/// </summary>
public enum GameEnvironment
{
    Land,
    Air
}
