/*
 * A chase camera that keeps a fixed offset behind and above the player along world forward, easing
 * its position, tilt and field of view toward targets every physics step. A blend factor between 0
 * and 1 rises while turbo is on and not ending, or while a combo is running, and falls otherwise.
 * Distance, height, field of view and tilt are each interpolated from their default to their
 * speed-up value by that factor. Event handlers subscribed in OnEnable start the race, flag ramp
 * jumps, and start sideways shakes for hits and turbo. Start picks the speed-up values by
 * environment, and a race start snaps the camera into place one frame later.
 */
using System.Collections;
using UnityEngine;

public sealed class CameraFollow : MonoBehaviour
{
    public AnimationCurve speedUpCurve;
    /// <summary>
    /// Blend factor toward the speed-up framing. It can pass 1 or 0 by one step and is clamped on
    /// the following step.
    /// </summary>
    private float tSpeedUp;
    /// <summary>
    /// Rates are in units per second. At 1.4, a full rise from 0 to 1 takes about 0.7 s, and at 4
    /// during a ramp jump it takes 0.25 s.
    /// </summary>
    private float incSpeedUp = 1.4f;
    private float incSpeedUpRamp = 4f;
    /// <summary>
    /// A full fall from 1 takes 5 s normally and 0.2 s when zoomAfterHit is set.
    /// </summary>
    private float decSpeedUp = 0.2f;
    private float decSpeedUpHit = 5f;
    /// <summary>
    /// Holds the rate chosen in updateSpeedUpT for the current step.
    /// </summary>
    private float tDif;
    
    //ZOOM
    [Header("Zoom")]
    public float distToPlayerIni;
    public float distToPlayerDefault;
    public float distToPlayerSpeedUp;
    private float distToPlayer;

    [Space(10)]
    public float heightToPlayerDefault;
    public float heightToPlayerSpeedUpLand;
    public float heightToPlayerSpeedUpAir;
    private float heightToPlayerSpeedUp;
    private float heightToPlayer;

    [Space(10)]
    public float fovDefault;
    public float fovSpeedUpLand;
    public float fovSpeedUpAir;
    private float fovSpeedUp;
    private float fov;

    [Space(10)]
    public float rotationDefault;
    public float rotationSpeedUpLand;
    public float rotationSpeedUpAir;
    private float rotationSpeedUp;
    private float rotation;

    /// <summary>
    /// Set by a shake event. It makes the zoom-out fast until the framing is back at its defaults
    /// or a speed-up starts again.
    /// </summary>
    private bool zoomAfterHit;
    private bool iniRace;

    //CAM POSITION
    private float speedDeltaPos;
    private Vector3 playerPos = new Vector3();
    /// <summary>
    /// These are world axes, so the offset ignores which way the player faces.
    /// </summary>
    private Vector3 fw = Vector3.forward;
    private Vector3 up = Vector3.up;
    private Transform myTran;

    //JUMP RAMP
    private bool jumpRamp;
    /// <summary>
    /// Race time when the ramp event arrived. The flag is cleared once more than jumpRampDuration
    /// seconds have passed.
    /// </summary>
    private float jumpRampT;
    private float jumpRampDuration = 2f;

    [Space(10)]
    [Header("Hit")]
    public float shakeHitMaxDisplacement;
    public float shakeHitSpeed;
    public float shakeHitDuration;

    [Space(10)]
    [Header("Turbo")]
    public float shakeTurboMaxDisplacement;
    public float shakeTurboSpeed;
    
    /// <summary>
    /// Shake state shared by the hit and turbo shakes. A new shake overwrites it.
    /// </summary>
    private float shakeMaxDisplacement;
    private float shakeSpeed;
    private float shakeDuration;
    private float shakeTime;
    /// <summary>
    /// Either 1 or -1, giving the sideways direction of the shake.
    /// </summary>
    private int shakeDir;
    private Vector3 shakeInitPosition;
    private Camera cam;
  
    #region MONOBEHAVIOUR

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the handlers attached only while the
    /// component is enabled.
    /// </summary>
    private void OnEnable()
    {
        myTran = transform;
        cam = GetComponent<Camera>();
        addListeners();
    }

	/// <summary>
	/// Any environment other than Land or Air leaves the speed-up values at 0, so a speed-up would
	/// drive all four values toward zero.
	/// </summary>
	private void Start()
    {
		if(CoreConfig.Instance.gameEnvironment == GameEnvironment.Land)
        {
			heightToPlayerSpeedUp = heightToPlayerSpeedUpLand;
			fovSpeedUp = fovSpeedUpLand;
			rotationSpeedUp = rotationSpeedUpLand;
		}
        else if(CoreConfig.Instance.gameEnvironment == GameEnvironment.Air)
        {
			heightToPlayerSpeedUp = heightToPlayerSpeedUpAir;
			fovSpeedUp = fovSpeedUpAir;
			rotationSpeedUp = rotationSpeedUpAir;
		}
	}

	private void OnDisable ()
    {
		removeListeners ();
	}

    private void addListeners()
    {
        EventManager.StartRace += startRaceHandler;
        EventManager.CameraShake += cameraShakeHandler;
        EventManager.EnableTurbo += enableTurboHandler;
        EventManager.JumpRamp += jumpRampHandler;
    }

    private void removeListeners()
    {
        EventManager.StartRace -= startRaceHandler;
        EventManager.CameraShake -= cameraShakeHandler;
        EventManager.EnableTurbo -= enableTurboHandler;
        EventManager.JumpRamp -= jumpRampHandler;
    }

    /// <summary>
    /// Resets all follow state. speedDeltaPos set to 0 is what lets the snap in iniPos hold before
    /// the easing takes over.
    /// </summary>
    private void initRace()
    {
        iniRace = true;
        zoomAfterHit = false;
        speedDeltaPos = 0f;
        distToPlayer = distToPlayerIni;
        heightToPlayer = heightToPlayerDefault;
        fov = fovDefault;
        rotation = rotationDefault;
        cam.farClipPlane = 200;
        jumpRamp = false;
        jumpRampT = 0f;
        tSpeedUp = 0f;
    }

    /// <summary>
    /// Unlike updateCamPos, this keeps the player's x and sets the position directly with no
    /// easing.
    /// </summary>
    private void iniPos()
    {
        playerPos.x = GameplayData.Player.transform.position.x;
        playerPos.y = 0;
        playerPos.z = GameplayData.Player.transform.position.z;
        myTran.position = playerPos - fw*distToPlayerIni + up*heightToPlayer;
    }

    private void iniRot()
    {
        myTran.rotation = Quaternion.Euler(new Vector3(rotationDefault, 0f, 0f));
    }

    private void iniFov()
    {
        cam.fieldOfView = fovDefault;
    }

    /// <summary>
    /// Ramp expiry runs before the zoom so the rise rate sees the current flag. The zoom runs
    /// before the move so the move uses this step's distance, height, tilt and field of view.
    /// </summary>
    private void FixedUpdate()
    {
        if (GameplayData.Playing && !GameplayData.Pause)
        {
            if(jumpRamp)
                updateJumpRamp();

            updateZoom();
            updateCam();

            if (iniRace)
                updateIniRace();
        }
    }

    #endregion

    private void updateIniRace()
    {
        // At 0.2 per step it takes 500 steps to reach 100.
        if(speedDeltaPos < 100)
        {
            speedDeltaPos += 0.2f;
        }
        else
        {
            iniRace = false;
        }
    }

    private void updateCam()
    {
        updateCamPos();
        updateCamRot();
        updateCamFov();
    }

    private void updateCamPos()
    {
        playerPos.x = GameplayData.Player.transform.position.x;
        playerPos.y = 0;
        playerPos.z = GameplayData.Player.transform.position.z;
        var pos = playerPos - fw * distToPlayer + up * heightToPlayer;
        // x is pinned to 0, so only a shake moves the camera sideways.
        pos.x = 0;

        if (shakeItBaby())
            pos.x = myTran.position.x + shakeX();

        myTran.position = Vector3.Lerp(myTran.position, pos, speedDeltaPos * Time.fixedDeltaTime);
    }

    private void updateCamRot()
    {
        // The factor 100 × fixedDeltaTime is clamped to 1, so for steps of 0.01 s or longer the
        // rotation snaps to the target tilt.
        myTran.rotation = Quaternion.Slerp(myTran.rotation, Quaternion.Euler(new Vector3(rotation, 0f, 0f)), 100f * Time.fixedDeltaTime);
    }

    private void updateCamFov()
    {
        cam.fieldOfView = fov;
    }

    private void updateZoom()
    {
        if ((GameplayData.IsTurboEnabled && !GameplayData.IsTurboEnding) || GameplayData.ComboAmount > 0)
        {
            zoomAfterHit = false;
            updateSpeedUp(true);
        }
        else
        {
            updateSpeedUp(false);
            // The exact comparison works because tSpeedUp is clamped to exactly 0, and default + 0
            // × (difference) gives the default value back.
            if(isZoomDefault())
                zoomAfterHit = false;
        }
    }

    private bool isZoomDefault()
    {
        return (distToPlayer == distToPlayerDefault && heightToPlayer == heightToPlayerDefault && fov == fovDefault && rotation == rotationDefault); 
    }

    private void updateSpeedUp(bool speedUp)
    {
        updateSpeedUpT(speedUp);
        updateDistToPlayer();
        updateHeightToPlayer();
        updateFovValue();
        updateRotationValue();
    }

    private void updateSpeedUpT(bool speedUp)
    {
        if(speedUp)
        {
            tDif = (jumpRamp) ? incSpeedUpRamp : incSpeedUp;

            // For example, with tDif 1.4 and a step of 0.02 s, tSpeedUp grows by 0.028 per step.
            if (tSpeedUp < 1) tSpeedUp = (tSpeedUp + tDif * Time.fixedDeltaTime);
            else tSpeedUp = 1;
        }
        else
        {
            tDif = (zoomAfterHit) ? decSpeedUpHit : decSpeedUp;

            if (tSpeedUp > 0) tSpeedUp = (tSpeedUp - tDif * Time.fixedDeltaTime);
            else tSpeedUp = 0;
        }
    }

    private void updateDistToPlayer()
    {
        // With default 10, speed-up 14 and tSpeedUp 0.5, this gives 12. The same blend is used for
        // height, field of view and rotation.
        distToPlayer = distToPlayerDefault + tSpeedUp*(distToPlayerSpeedUp - distToPlayerDefault);
    }

    private void updateHeightToPlayer()
    {
        heightToPlayer = heightToPlayerDefault + tSpeedUp*(heightToPlayerSpeedUp - heightToPlayerDefault);
    }

    private void updateFovValue()
    {
        fov = fovDefault + tSpeedUp*(fovSpeedUp - fovDefault);
    }

    private void updateRotationValue()
    {
        rotation = rotationDefault + tSpeedUp*(rotationSpeedUp - rotationDefault);
    }

    private void startRaceHandler(object sender, StartRaceEventArgs e)
    {
        StartCoroutine(startRace());
    }

    private IEnumerator startRace()
    {
        // Waits one frame, so the reset and snap happen on the frame after the event.
        yield return 0;

        initRace();
        iniPos();
        iniRot();
        iniFov();
    }

    private void jumpRampHandler(object sender, System.EventArgs e)
    {
        jumpRamp = true;
        jumpRampT = GameplayData.RaceTime;
    }

    private void updateJumpRamp()
    {
        if(GameplayData.RaceTime - jumpRampT > jumpRampDuration)
            jumpRamp = false;
    }

    private void cameraShakeHandler(object sender, System.EventArgs e)
    {
        zoomAfterHit = true;

        // A hit during turbo only speeds up the zoom-out. It does not replace the running turbo
        // shake.
        if(!shakingTurbo())
            playShake(shakeHitMaxDisplacement, shakeHitSpeed, shakeHitDuration);
    }

    private void enableTurboHandler(object sender, System.EventArgs e)
    {
        // The duration of 0 means shakingHit is false, so this shake lasts exactly as long as
        // IsTurboEnabled stays true.
        playShake(shakeTurboMaxDisplacement, shakeTurboSpeed);
    }

    /// <summary>
    /// The bounds used by shakeX are measured from the position captured here.
    /// </summary>
    private void playShake(float maxDisplacement, float speed, float duration = 0f)
    {
        shakeDir = 1;
        shakeInitPosition = myTran.position;
        shakeTime = Time.timeSinceLevelLoad;

        shakeMaxDisplacement = maxDisplacement;
        shakeSpeed = speed;
        shakeDuration = duration;
    }

    /// <summary>
    /// The direction flips only after x has gone past a bound, so the camera can overshoot a bound
    /// by up to one step before turning back.
    /// </summary>
    private float shakeX()
    {
        if (shakeDir == 1)
        {
            if (myTran.position.x >= shakeInitPosition.x + shakeMaxDisplacement)
                shakeDir *= -1;
        }
        else
        {
            if (myTran.position.x <= shakeInitPosition.x - shakeMaxDisplacement)
                shakeDir *= -1;
        }

        return shakeSpeed*shakeDir;
    }

    private bool shakeItBaby()
    {
        return (shakingHit() || shakingTurbo());
    }

    private bool shakingHit()
    {
        // This is true for shakeDuration seconds after the last playShake. A later turbo shake
        // resets shakeTime and sets the duration to 0.
        return (Time.timeSinceLevelLoad < (shakeTime + shakeDuration));
    }

    private bool shakingTurbo()
    {
        return GameplayData.IsTurboEnabled;
    }
}
