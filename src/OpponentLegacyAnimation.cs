/*
 * Plays "Run" and "Hit" clips on a legacy Animation component. A hit plays once and then
 * cross-fades back to running after the clip's length. Pause and resume store and restore the
 * speed of the current clip. Each method does nothing when anim is null.
 */
using UnityEngine;

public class OpponentLegacyAnimation : OpponentAnimation
{
    public Animation anim;
    public float runSpeed = 1f;
    public float hitSpeed = 1f;
    private string currentAnim = "Run";
    private float resumeSpeed = 1f;

    protected override void run(bool fade)
    {
        if (anim != null && !anim.IsPlaying("Run"))
        {
            currentAnim = "Run";
            
            if(fade) anim.CrossFade(currentAnim);
            else anim.Play(currentAnim);
            
            anim[currentAnim].speed = runSpeed;
        }
    }

    protected override void enableHit()
    {
        if (anim != null && !anim.IsPlaying("Hit"))
        {
            currentAnim = "Hit";
            // Scheduled before Play. The checks in disableHit make it do nothing if the hit has
            // already stopped or the run has resumed.
            Invoke("disableHit", anim.GetClip(currentAnim).length);
            anim.Play(currentAnim);
            anim[currentAnim].speed = hitSpeed;
        }
    }

    protected override void disableHit()
    {
        if (anim != null && !anim.IsPlaying("Run") && anim.IsPlaying("Hit"))
        {
            currentAnim = "Run";
            anim.CrossFade(currentAnim);
            anim[currentAnim].speed = runSpeed;
        }
    }

    protected override void pause()
    {
        if(anim != null)
        {
            // Saved so resume can restore whichever of runSpeed or hitSpeed was active.
            resumeSpeed = anim[currentAnim].speed;
            anim[currentAnim].speed = 0f;
        }
    }

    protected override void resume()
    {
        if(anim != null)
        {
            anim[currentAnim].speed = resumeSpeed;
        }
    }
}
