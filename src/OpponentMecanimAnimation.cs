/*
 * Drives an Animator through boolean parameters, tracking the one last set to true so that it is
 * cleared before the next is set. A hit turns on the hit bool, then a coroutine schedules
 * disableHit for the length of the hit state, which restores the run bool.
 */
using System.Collections;
using UnityEngine;

public class OpponentMecanimAnimation : OpponentAnimation
{
    public Animator anim;
    private const string runCondition = "run";
    private const string hitCondition = "hit";
    private string lastCondition = string.Empty;
    private float resumeSpeed = 1f;

    private void setLastCondition(string condition)
    {
        lastCondition = condition;
    }

    private void resetCondition()
    {
        // An empty lastCondition means no bool is recorded as set, so nothing is cleared.
        if (lastCondition != string.Empty)
        {
            anim.SetBool(lastCondition, false);
            lastCondition = string.Empty;
        }
            
    }

    protected override void run(bool fade)
    {
        if (anim != null)
        {
            resetCondition();
            anim.SetBool(runCondition, true);
            setLastCondition(runCondition);
        }
    }

    protected override void enableHit()
    {
        if (anim != null)
        {
            resetCondition();
            anim.SetBool(hitCondition, true);
            setLastCondition(hitCondition);
            StartCoroutine(disableHitAfterHitState());
        }
    }

    // The animator takes the hit transition at its update, after the scripts of this frame.
    private IEnumerator disableHitAfterHitState()
    {
        yield return new WaitForEndOfFrame();
        // Invoke looks up disableHit by name, so renaming that method silently stops the return to
        // running. The delay is the length in seconds of the state being entered when a transition
        // is under way, otherwise of the current state.
        Invoke("disableHit", (anim.IsInTransition(0) ? anim.GetNextAnimatorStateInfo(0) : anim.GetCurrentAnimatorStateInfo(0)).length);
    }

    protected override void disableHit()
    {
        if (anim != null)
        {
            resetCondition();
            anim.SetBool(runCondition, true);
            setLastCondition(runCondition);
        }
    }

    protected override void pause()
    {
        if (anim != null)
        {
            // The current speed is stored so that resume restores it instead of forcing 1.
            resumeSpeed = anim.speed;
            anim.speed = 0f;
        }
    }

    protected override void resume()
    {
        if (anim != null)
        {
            anim.speed = resumeSpeed;
        }
    }
}
