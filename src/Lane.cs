/// <summary>
/// Holds a fixed set of five lane instances at x -7, -3.5, 0, 3.5 and 7; the private constructors
/// prevent any other instance, so lanes can be compared by reference.
/// </summary>
public class Lane
{
    bool free;

    float pos;
    private Lane() {}
    private Lane(float pos)
    {
        this.pos = pos;
        free = true;
    }

    private static readonly Lane left = new Lane(-7f);
    private static readonly Lane middleLeft = new Lane(-3.5f);
    private static readonly Lane middle = new Lane(0f);
    private static readonly Lane middleRight = new Lane(3.5f);
    private static readonly Lane right = new Lane(7f);


    public static Lane Left { get { return left; } }
    public static Lane MiddleLeft { get { return middleLeft; } }
    public static Lane Middle { get { return middle; } }
    public static Lane MiddleRight { get { return middleRight; } }
    public static Lane Right { get { return right; } }
    /// <summary>
    /// Free is mutable state shared through these single instances, and it starts true.
    /// </summary>
    public bool Free { get { return free; } set { free = value; } }
    public float Pos { get { return pos; } }
}
