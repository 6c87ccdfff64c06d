/*
 * Base for opponent animation: while enabled it listens to the static hit, pause and resume events
 * and forwards them to the abstract hooks a subclass implements, restarting the run animation on
 * every enable.
 */
using UnityEngine;

public abstract class OpponentAnimation : MonoBehaviour
{
    private void OnEnable()
    {
        EventManager.OpponentHit += opponentHitHandler;
        EventManager.Pause += pauseHandler;
        EventManager.Resume += resumeHandler;

        run(false);
    }

    private void OnDisable()
    {
        EventManager.OpponentHit -= opponentHitHandler;
        EventManager.Pause -= pauseHandler;
        EventManager.Resume -= resumeHandler;
    }

    private void opponentHitHandler(object sender, OpponentHitEventArgs e)
    {
        // Reacts only to back hits whose transform is this same object.
        if(e.BackHit && e.MyTransform.GetInstanceID() == transform.GetInstanceID())
            enableHit();
    }

    private void pauseHandler(object sender, System.EventArgs e)
    {
        pause();
    }

    private void resumeHandler(object sender, System.EventArgs e)
    {
        resume();
    }

    protected abstract void run(bool fade);
    protected abstract void enableHit();
    protected abstract void disableHit();
    protected abstract void pause();
    protected abstract void resume();
}
