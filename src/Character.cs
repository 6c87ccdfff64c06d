/*
 * Drives a physics character that moves forward and steers between five fixed lanes. Subclasses
 * supply speed and forward force through the abstract hooks. updateLane turns the x gap between rb
 * and the target newLane into a sideways force on each physics step, and it moves currentLane
 * forward as lanes are reached or passed. Lane requests go through EventManager via onNextLane,
 * and changeLane or forceChangeLane set the target. Pausing saves the rigidbody velocities and
 * makes the body kinematic, and resuming restores them; a smooth pause first waits for the body to
 * slow down.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class Character : MonoBehaviour
{
    protected float gripLane = 16f;

    protected float gripDeadX = 10f;
    protected float gripDeadZ = 1.5f; //apenas guidao

    protected float gripPauseX = 15f;
    protected float gripPauseZ = 4f;
    protected float timeIgnoreCollisionRepeated = 0.1f;

    /// <summary>
    /// currentLane is the last lane reached and newLane is the target; they differ only while a
    /// change is under way, which is what IsChangingLane tests.
    /// </summary>
    protected Lane currentLane, newLane;
    public Rigidbody rb;

    protected bool running;

    //propriedades da física
    protected float targetSpeed;

     protected float accelFw; //aceleração
    protected float accelBw; //aceleração
    protected float draftSpeedInc = 100f; //incremento no power

    protected float accelChangeLaneX;
    protected float accelChangeLaneEndX; //reduz velocidade de mudanca de lane no final da troca
    protected float accelChangeLaneFactorZ = 0.2f; //reducao de avanco

    /// <summary>
    /// These are distances along x: within deltaOnLane a lane counts as reached, and inside
    /// deltaNearLane the weaker end acceleration applies and a new target may be accepted
    /// mid-change.
    /// </summary>
    protected float deltaNearLane = 0.5f;
    protected float deltaOnLane = 0.2f;

    //propriedades do guidao da bike
    protected float rotCoef; //empirico

    protected Transform modelRoot;
    protected GameObject shadow;

    //colisao
    protected BoxCollider myCollider;
    protected float lastCollisionTime;
    protected GameObject lastCollisionObj;

    //parada motor
    protected Vector3 pauseVelocity, pauseAngularVelocity;
    protected bool smoothingPause;

    public abstract void StartRunningHandler(object sender, System.EventArgs e);
    public abstract void EndRunningHandler(object sender, System.EventArgs e);

    protected abstract void initSpeed();
    protected abstract void updateTargetSpeed();
    protected abstract void updateKinematics();
    protected abstract void updateForward(ref Vector3 force);

    #region properties
    public Lane CurrentLane
    {
        get { return currentLane; }
    }
    public Lane NewLane
    {
        get { return newLane; }
    }

    /// <summary>
    /// Uses the world-space axis-aligned bounds, so the point lies half the box depth ahead along
    /// z; for example, centre z 10 with extent 1 gives z 11.
    /// </summary>
    public Vector3 GetFrontPos()
    {
        return myCollider.bounds.center + new Vector3(0, 0, myCollider.bounds.extents.z);
    }

    public Vector3 GetBackPos()
    {
        return myCollider.bounds.center - new Vector3(0, 0, myCollider.bounds.extents.z);
    }

    public Vector3 GetLeftPos()
    {
        return myCollider.bounds.center - new Vector3(myCollider.bounds.extents.x, 0, 0);
    }

    public Vector3 GetRightPos()
    {
        return myCollider.bounds.center + new Vector3(myCollider.bounds.extents.x, 0, 0);
    }

    public Vector3 GetCenterPos()
    {
        return myCollider.bounds.center;
    }
    #endregion

    #region common
    /// <summary>
    /// Raises the NextLane query, and a listener such as LaneManager writes the neighbour lane into
    /// the args; null args give null, so callers must handle getting no answer.
    /// </summary>
    protected Lane onNextLane(Lane current, InputAction action)
    {
        NextLaneEventArgs e = EventManager.OnNextLane(current, action);
          
        if (e != null)
            return e.NewLane;

        return null;
    }

    /// <summary>
    /// Scans the five lanes from left to right and keeps the smallest x distance; because the test
    /// is a strict &lt;, a tie goes to the left lane, so x 1.75 returns Middle rather than
    /// MiddleRight.
    /// </summary>
    protected Lane closestLane()
    {
        float closestDist;
        Lane res = Lane.Left;
        closestDist = Mathf.Abs(rb.position.x - Lane.Left.Pos);

        if (Mathf.Abs(rb.position.x - Lane.MiddleLeft.Pos) < closestDist)
        {
            closestDist = Mathf.Abs(rb.position.x - Lane.MiddleLeft.Pos);
            res = Lane.MiddleLeft;
        }

        if (Mathf.Abs(rb.position.x - Lane.Middle.Pos) < closestDist)
        {
            closestDist = Mathf.Abs(rb.position.x - Lane.Middle.Pos);
            res = Lane.Middle;
        }

        if (Mathf.Abs(rb.position.x - Lane.MiddleRight.Pos) < closestDist)
        {
            closestDist = Mathf.Abs(rb.position.x - Lane.MiddleRight.Pos);
            res = Lane.MiddleRight;
        }

        if (Mathf.Abs(rb.position.x - Lane.Right.Pos) < closestDist)
        {
            closestDist = Mathf.Abs(rb.position.x - Lane.Right.Pos);
            res = Lane.Right;
        }

        return res;
    }

    /**
     * Forca mudanca de lane imediatamente.
     */
    protected void forceChangeLane(Lane lane, bool considerCurrentChange = false)
    {
        // Commits the lane being approached as reached before retargeting; without this,
        // currentLane stays at the lane where the change began.
        if (considerCurrentChange)
        {
            currentLane = newLane;
        }
        newLane = lane;
    }

    /**
     * Forca mudanca de lane de acordo com aceleracao.
     */
    protected void changeLane(Lane lane)
    {
        // direction is measured to the existing target, not to the requested lane.
        float direction = newLane.Pos - rb.position.x;

        // While a change is under way, a new target is taken only once rb is within deltaNearLane
        // of the current target: with target 3.5, x 3.2 gives 0.3 and is accepted, while x 1.0
        // gives 2.5 and is ignored.
        if (!IsChangingLane() || //if not changing, no restrictions
          (IsChangingLane() && //if changing, restrict to prevent going back in-place
             (direction >= 0 && direction <= deltaNearLane || //going right
             direction <= 0 && direction >= -deltaNearLane) //going  left
             ))
        {
            newLane = lane;
        }
    }

    public bool IsChangingLane()
    {
        return newLane != currentLane;
    }

    protected bool isChangingToLeft()
    {
        return IsChangingLane() && newLane.Pos < currentLane.Pos;
    }

    protected bool isChangingToRight()
    {
        return IsChangingLane() && newLane.Pos > currentLane.Pos;
    }

    protected void updateLane(ref Vector3 force)
    {
        float direction = newLane.Pos - rb.position.x;

        // Arrival test: under deltaOnLane the change ends and the steering force is dropped.
        bool changeLane = Mathf.Abs(direction) < deltaOnLane;

        if (changeLane)
        {
            currentLane = newLane;
            force.x = 0;
        }
        else
        {
            // Full lateral acceleration applies beyond deltaNearLane and the weaker end
            // acceleration between deltaOnLane and deltaNearLane; both are scaled by the fixed
            // timestep.
            if (direction > deltaNearLane)
                force.x = accelChangeLaneX * Time.fixedDeltaTime; //direita
            else if (direction < -deltaNearLane)
                force.x = -accelChangeLaneX * Time.fixedDeltaTime; //esquerda
            else if (direction > deltaOnLane)
                force.x = accelChangeLaneEndX * Time.fixedDeltaTime; //direita
            else if (direction < -deltaOnLane)
                force.x = -accelChangeLaneEndX * Time.fixedDeltaTime; //esquerda

            //update current with passed lane
            updateCurrentLane();
        }

        // Damps sideways velocity in every case so the body settles on the lane; for example,
        // velocity.x 2 with gripLane 16 and a fixed step of 0.02 gives -0.64.
        force.x -= rb.velocity.x * gripLane * Time.fixedDeltaTime;
    }

    /// <summary>
    /// Lanes are 3.5 apart and the window is 0.2, so at most one lane matches, and if none does
    /// currentLane is kept; passing a middle lane on a two-lane move updates it, so
    /// isChangingToLeft/Right compare against the last lane crossed.
    /// </summary>
    private void updateCurrentLane()
    {
        if (isOnLane(Lane.Left))
            currentLane = Lane.Left;
        else if (isOnLane(Lane.MiddleLeft))
            currentLane = Lane.MiddleLeft;
        else if (isOnLane(Lane.Middle))
            currentLane = Lane.Middle;
        else if (isOnLane(Lane.MiddleRight))
            currentLane = Lane.MiddleRight;
        else if (isOnLane(Lane.Right))
            currentLane = Lane.Right;
    }

    private bool isOnLane(Lane lane)
    {
        return Mathf.Abs(lane.Pos - rb.position.x) < deltaOnLane;
    }

    protected GameObject getShadow()
    {
        // includeInactive also finds hidden children; the result includes this object's own
        // Transform, and the first tagged match wins.
        Transform[] children = GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            if (child.CompareTag("Shadow"))
                return child.gameObject;
        }
        return null;
    }
    #endregion

    #region pause
    public void PauseHandler(object sender, PauseEventArgs e)
    {
        // A smooth pause waits in a coroutine for the body to slow down; otherwise the body is
        // frozen at once.
        if (e.SmoothPause)
        {
            StartCoroutine(smoothPause());
        }
        else
        {
            pause();
        }
    }

    private void pause()
    {
      pauseVelocity = rb.velocity; //store player velocity and angularVelocity
      pauseAngularVelocity = rb.angularVelocity; //https://docs.unity3d.com/Manual/DeterministicPause.html

      rb.isKinematic = true; //should be placed after reading the velocities because they are reset on isKinematic
    }

    /// <summary>
    /// Velocities are saved when the pause is requested, not when the body freezes, so resuming
    /// restores the speed from before the pause. The loop checks once per frame and ends early if
    /// running turns false or resume clears smoothingPause.
    /// </summary>
    private IEnumerator smoothPause()
    {
        pauseVelocity = rb.velocity; //store player velocity and angularVelocity
        pauseAngularVelocity = rb.angularVelocity; //https://docs.unity3d.com/Manual/DeterministicPause.html
        smoothingPause = true;
        while (smoothingPause && running && rb.velocity.magnitude > 0.1f)
        {
            //wait til velocity is small enough
            yield return 0;
        }
        if (smoothingPause)
        { //not changed in the meantime (somewhen in execution time)
            smoothingPause = false;
            rb.isKinematic = true; //should be placed after reading the velocities because they are reset on isKinematic
        }
    }

    public void ResumeHandler(object sender, System.EventArgs e)
    {
      StopCoroutine(smoothPause());
      // Clearing the flag makes a waiting smoothPause loop exit without making the body kinematic.
      smoothingPause = false;
      rb.isKinematic = false;
      // Restores the values saved by pause or smoothPause.
      rb.velocity = pauseVelocity;
      rb.angularVelocity = pauseAngularVelocity;
    }
    #endregion
}
