/*
 * Each physics step, builds a velocity change toward targetSpeed on z, lets updateLane add to it,
 * applies it to rb, and then tilts the body by its sideways speed. Subclasses extend the listeners
 * added on enable through addListeners and removeListeners, calling base. initSpeed copies the
 * acceleration and handlebar fields only at race start, while speed is reread each step.
 */
using UnityEngine;

// What Player and Opponent do alike: run down the track, change lanes, pause and resume.
public abstract class Racer : Character
{
    public float speed = 20f;
    public float accelForward = 10f;
    public float accelBackward = 20f;
    public float accelLane = 110f;
    public float accelLaneEnd = 40f;
    public float handlebar = 1f;

    protected virtual void Awake()
    {
        myCollider = GetComponent<BoxCollider>();
        // The lane from closestLane becomes both the current and the target lane, so no lane
        // change is pending at the start.
        currentLane = newLane = closestLane();
    }

    private void OnEnable()
    {
        addListeners();
    }

    private void OnDisable()
    {
        removeListeners();
    }

    protected virtual void addListeners()
    {
        EventManager.StartRace += StartRunningHandler;
        EventManager.EndRace += EndRunningHandler;
        EventManager.Pause += PauseHandler;
        EventManager.Resume += ResumeHandler;
    }

    protected virtual void removeListeners()
    {
        EventManager.StartRace -= StartRunningHandler;
        EventManager.EndRace -= EndRunningHandler;
        EventManager.Pause -= PauseHandler;
        EventManager.Resume -= ResumeHandler;
    }

    private void FixedUpdate()
    {
        // The brake branch comes first and runs even when no race is playing.
        if (smoothingPause)
        {
            brake();
        }
        else if (running && GameplayData.Playing && !GameplayData.Pause)
        {
            Vector3 force = Vector3.zero;
            updateTargetSpeed();
            updateForward(ref force);
            updateLane(ref force);
            // force holds this step's change of velocity, already scaled by fixedDeltaTime, not a
            // physical force.
            rb.velocity += force;
            updateKinematics();
        }
    }

    private void brake()
    {
        // Each second it removes the gripPauseX share of x speed and the gripPauseZ share of z
        // speed, and leaves y alone.
        rb.velocity -= new Vector3(rb.velocity.x * gripPauseX, 0f, rb.velocity.z * gripPauseZ) * Time.fixedDeltaTime;
    }

    protected void changeLaneHandler(object sender, ChangeLaneEventArgs e)
    {
        changeLane(e.Lane);
    }

    public override void StartRunningHandler(object sender, System.EventArgs e)
    {
        running = true;
        initSpeed();
    }

    public override void EndRunningHandler(object sender, System.EventArgs e)
    {
        running = false;
        rb.velocity = Vector3.zero;
    }

    protected override void initSpeed()
    {
        targetSpeed = speed;
        accelFw = accelForward;
        accelBw = accelBackward;
        accelChangeLaneX = accelLane;
        accelChangeLaneEndX = accelLaneEnd;
        rotCoef = handlebar;
    }

    protected override void updateTargetSpeed()
    {
        targetSpeed = speed;
    }

    protected override void updateForward(ref Vector3 force)
    {
        // Example: target 20, current 15, accelForward 10 and a step of 0.02: the gap of 5 is
        // clamped to 0.2, so speed rises by 10 per second until it reaches the target.
        force.z = Mathf.Clamp(targetSpeed - rb.velocity.z, -accelBw * Time.fixedDeltaTime, accelFw * Time.fixedDeltaTime);
    }

    // Leans into the lane change, as the handlebar turns.
    protected override void updateKinematics()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -rb.velocity.x * rotCoef));
    }
}
