/// <summary>
/// A Racer steered by PlayerChangeLane events. It registers itself as GameplayData.Player in Awake
/// and aims for turboSpeed instead of speed while GameplayData.IsTurboEnabled is set.
/// </summary>
public sealed class Player : Racer
{
    public float turboSpeed = 30f;

    protected override void Awake()
    {
        base.Awake();
        GameplayData.Player = this;
    }

    protected override void addListeners()
    {
        base.addListeners();
        EventManager.PlayerChangeLane += changeLaneHandler;
    }

    protected override void removeListeners()
    {
        base.removeListeners();
        EventManager.PlayerChangeLane -= changeLaneHandler;
    }

    protected override void updateTargetSpeed()
    {
        targetSpeed = GameplayData.IsTurboEnabled ? turboSpeed : speed;
    }
}
