/*
 * Runs the camera on the player-selection screen, easing it toward whichever player's selection
 * object has focus. Start picks the land or air offsets and rotation from CoreConfig, then begin
 * enters Beginning, snaps to iniRotation, sets the far clip plane and, one frame later, places the
 * camera at the initial offset. Static events move it between states: FocusPlayer sets the target
 * and enters Selecting, SelectToPlay enters Ending, StartRace makes it Inactive and EndRace runs
 * begin again. Each frame, once loading has ended, the game is off-game and a target exists, it
 * updates the state and speed, then lerps position and slerps rotation toward the target.
 */
using UnityEngine;

public sealed class CameraSelection : MonoBehaviour
{
    public float maxDistZoom = 1f;
    public float zoomInc = 0.003f; 
    private float speed = 1f;
    /// <summary>
    /// Signed distance along the camera's forward axis added to the follow position, giving a slow
    /// in-and-out zoom while Selecting.
    /// </summary>
    private float distZoom;
    private bool closer;
    private bool loadingEnded;

    public Vector3 iniRotation;

    [Header("Game Environment - Land")]
    public Vector3 iniPosFromPlayerLand;
    public Vector3 posFromPlayerLand;
    public Vector3 rotationLand;

    [Header("Game Environment - Air")]
    public Vector3 iniPosFromPlayerAir;
    public Vector3 posFromPlayerAir;
    public Vector3 rotationAir;

    [Header("Game Final Values (Only For Debugging!!)")]
    public Vector3 iniPosFromPlayer;
    public Vector3 posFromPlayer;
    public Vector3 rotation;

    private CamState camState;

    private Transform myTran;
    private Transform target;
    private Camera myCam;

    private enum CamState
    {
        Inactive,
        Beginning,
        Selecting,
        Ending
    }

    private void Start()
    {
        myTran = transform;
        myCam = transform.GetComponent<Camera>();

        init();
        begin();
    }

    /// <summary>
    /// Subscriptions to the static EventManager events are paired with OnDisable, so a disabled or
    /// destroyed camera no longer receives them.
    /// </summary>
    private void OnEnable()
    {
        addListeners();
    }

    private void OnDisable()
    {
        removeListeners();
    }

    private void addListeners()
    {
        EventManager.FocusPlayer += focusPlayerHandler;
        EventManager.SelectToPlay += selectToPlayHandler;
        EventManager.StartRace += startRaceHandler;
        EventManager.EndRace += endRaceHandler;
        EventManager.LoadingEnded += loadingEndedHandler;
    }

    private void removeListeners()
    {
        EventManager.FocusPlayer -= focusPlayerHandler;
        EventManager.SelectToPlay -= selectToPlayHandler;
        EventManager.StartRace -= startRaceHandler;
        EventManager.EndRace -= endRaceHandler;
        EventManager.LoadingEnded -= loadingEndedHandler;
    }

    private void init()
    {
        if(CoreConfig.Instance.gameEnvironment == GameEnvironment.Land)
        {
            iniPosFromPlayer = iniPosFromPlayerLand;
            posFromPlayer = posFromPlayerLand;
            rotation = rotationLand;
        }
        else if(CoreConfig.Instance.gameEnvironment == GameEnvironment.Air)
        {
            iniPosFromPlayer = iniPosFromPlayerAir;
            posFromPlayer = posFromPlayerAir;
            rotation = rotationAir;
        }
    }

    private void begin()
    {
        setBeginningState();

        StartCoroutine(setPosIni());
        setRotIni();
        setFar();
    }

    private System.Collections.IEnumerator setPosIni()
    {
        // Waits one frame before using the target's position.
        yield return 0;

        myTran.position = target.transform.position + iniPosFromPlayer;
    }

    private void setRotIni()
    {
        myTran.rotation = Quaternion.Euler(iniRotation);
    }

    private void setFar()
    {
        myCam.farClipPlane = 300f;
    }

    private void setBeginningState()
    {
        camState = CamState.Beginning;
    }

    private void setSelectingState()
    {
        distZoom = 0f;
        closer = true;

        camState = CamState.Selecting;
    }

    private void setEndingState()
    {
        camState = CamState.Ending;
    }

    private void setInactiveState()
    {
        camState = CamState.Inactive;
    }

    private void Update()
    {
        // Nothing moves until all three conditions hold, so the camera stays where begin left it
        // until a player is focused.
        if (loadingEnded && GameplayData.Offgame && target != null)
        {
            updateStates();
            updateSpeed();
            updatePos();
            updateRot();
        }
    }

    private void updateStates()
    {
        if (camState == CamState.Beginning)
            updateIniState();
        else if (camState == CamState.Selecting)
            updateSelectingState();
    }

    private void updateIniState()
    {
        // Beginning ends when the camera is within 1 unit of the follow position, after which the
        // zoom oscillation starts from zero.
        if (Vector3.Distance(myTran.position, target.transform.position + posFromPlayer) <= 1f)
        {
            setSelectingState();
        }
    }

    private void updateSelectingState()
    {
        // With zoomInc 0.003 and maxDistZoom 1, distZoom climbs from 0 to 1 in about 334 frames,
        // then falls to -1 over about 667 frames, and repeats.
        if (closer)
        {
            distZoom += zoomInc;
          
            if (distZoom >= maxDistZoom)
                closer = false;
        }
        else
        {
            distZoom -= zoomInc;
       
            if (distZoom <= -maxDistZoom)
                closer = true;
        }
    }

    private void updateSpeed()
    {
        // Beginning holds speed at 1; in any other state it gains 0.1 per frame and is capped at
        // 5, about 40 frames after leaving Beginning.
        if(camState == CamState.Beginning)
        {
            speed = 1f;
        }
        else
        {
            float inc = 0.1f;

            if(speed + inc < 5)
            {
                speed += inc;
            }
            else
            {
                speed = 5;
            }
        }
    }

    private void updatePos()
    {
        // The lerp factor is speed times deltaTime, so at speed 5 and 60 frames per second the
        // camera covers about 8% of the remaining distance each frame.
        myTran.position = Vector3.Lerp(myTran.position, target.transform.position + posFromPlayer + distZoom * myTran.forward, speed * Time.deltaTime);
    }

    private void updateRot()
    {
        myTran.rotation = Quaternion.Slerp(myTran.rotation, Quaternion.Euler(rotation), speed * Time.deltaTime);
    }

    private void focusPlayerHandler(object sender, FocusPlayerEventArgs e)
    {
        // Focusing another player while already Selecting keeps the current zoom phase instead of
        // resetting it to zero.
        if(camState != CamState.Selecting)
            setSelectingState();

        target = CoreConfig.Instance.players[e.FocusedPlayer].playerSelection.transform;
    }

    private void startRaceHandler(object sender, StartRaceEventArgs e)
    {
        setInactiveState();
    }

    private void endRaceHandler(object sender, System.EventArgs e)
    {
        begin();
    }

    private void selectToPlayHandler(object sender, SelectToPlayEventArgs e)
    {
        setEndingState();
    }

    private void loadingEndedHandler(object sender, System.EventArgs e)
    {
        loadingEnded = true;
    }
}
