/// <summary>
/// Player inputs: step one lane left or right, staying at edges.
/// </summary>
public enum InputAction
{
    Left,
    Right
}
