// Its animation (OpponentLegacyAnimation or OpponentMecanimAnimation) sits beside it.
public sealed class Opponent : Racer
{
    protected override void addListeners()
    {
        base.addListeners();
        EventManager.OpponentRandomChangeLane += changeLaneHandler;
    }

    protected override void removeListeners()
    {
        base.removeListeners();
        EventManager.OpponentRandomChangeLane -= changeLaneHandler;
    }
}
