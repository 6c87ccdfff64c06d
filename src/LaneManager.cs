/*
 * Runs the lane logic from EventManager events and subscribes only while enabled. It maps Left and
 * Right input to the adjacent lane, clamped at the edges, and answers NextLane queries by filling
 * in the event args. It gives each spawned free object a random start lane and, during unpaused
 * play, raises random lane changes for opponents. Opponent timing uses race time since the last
 * change, which is reset at race start, and InitializeOpponent can replace its limits.
 */
using UnityEngine;
using System;

public sealed class LaneManager : MonoBehaviour
{
    public bool opponentChangeLane = true;
    public float opponentChangeLaneTimeMin = 3;
    public float opponentChangeLaneTimeMax = 5;
    /// <summary>
    /// A chance out of 1000, rolled on every Update once the minimum wait has passed.
    /// </summary>
    [Range(0, 1000)]
    public int opponentChangeLaneOdds = 12;
    private float opponentChangeLaneTime;

    void OnEnable()
    {
        addListeners();
    }

    void OnDisable()
    {
        removeListeners();
    }

    void Update()
    {
        if (GameplayData.Playing && !GameplayData.Pause && opponentChangeLane)
            opponentRandomChangeLane();
    }

    private void addListeners()
    {
        EventManager.PlayerInputKey += playerInputKeyHandler;
        EventManager.SpawnFreeObj += spawnFreeObjHandler;
        EventManager.StartRace += startRaceHandler;
        EventManager.NextLane += nextLaneHandler;
        EventManager.InitializeOpponent += initializeOpponent;
    }

    private void removeListeners()
    {
        EventManager.PlayerInputKey -= playerInputKeyHandler;
        EventManager.SpawnFreeObj -= spawnFreeObjHandler;
        EventManager.StartRace -= startRaceHandler;
        EventManager.NextLane -= nextLaneHandler;
        EventManager.InitializeOpponent -= initializeOpponent;
    }

    private void startRaceHandler(System.Object sender, StartRaceEventArgs e)
    {
        opponentChangeLaneTime = 0;
    }

    private void playerInputKeyHandler(System.Object sender, PlayerInputKeyEventArgs e)
    {
        // Starts from the player's target lane rather than the reached one, so two quick right
        // presses from Middle give MiddleRight and then Right.
        EventManager.OnPlayerChangeLane(nextLane(GameplayData.Player.NewLane, e.InputAction));
    }

    private void initializeOpponent(System.Object sender, InitializeOpponentEventArgs e)
    {
        // Replaces the inspector values until the next InitializeOpponent event.
        opponentChangeLaneTimeMin = e.TimeMin;
        opponentChangeLaneTimeMax = e.TimeMax;
        opponentChangeLaneOdds = e.Odds;
    }

    private void spawnFreeObjHandler(System.Object sender, SpawnFreeObjEventArgs e)
    {
        // Writes the lane into the args so that the raiser can read it back.
        e.LaneIni = chooseLane();
    }

    private Lane nextLane(Lane currentLane, InputAction action)
    {
        // Any other action leaves the lane unchanged.
        if (action != InputAction.Left && action != InputAction.Right)
        {
            return currentLane;
        }
        else
        {
            Lane nextLane = currentLane;

            // The edges clamp, so Left input on Left stays on Left; a lane that is not one of the
            // five is returned as given.
            if (currentLane == Lane.Left)
            {
                nextLane = action == InputAction.Left ? Lane.Left : Lane.MiddleLeft;
            }
            else if (currentLane == Lane.MiddleLeft)
            {
                nextLane = action == InputAction.Left ? Lane.Left : Lane.Middle;
            }
            else if (currentLane == Lane.Middle)
            {
                nextLane = action == InputAction.Left ? Lane.MiddleLeft : Lane.MiddleRight;
            }
            else if (currentLane == Lane.MiddleRight)
            {
                nextLane = action == InputAction.Left ? Lane.Middle : Lane.Right;
            }
            else if (currentLane == Lane.Right)
            {
                nextLane = action == InputAction.Left ? Lane.MiddleRight : Lane.Right;
            }

            return nextLane;
        }
    }

    public Lane chooseLane()
    {
        // The int overload excludes 5, so each of the five lanes has an equal chance.
        int random = UnityEngine.Random.Range(0, 5);

        switch (random)
        {
            case 0: return Lane.Left;
            case 1: return Lane.MiddleLeft;
            case 2: return Lane.Middle;
            case 3: return Lane.MiddleRight;
            case 4: return Lane.Right;
            default: return Lane.Middle;
        }
    }

    private void opponentRandomChangeLane()
    {
        // With min 3, max 5 and odds 12: under 3 s nothing happens; between 3 and 5 s each frame
        // has a 12 in 1000 chance; past 5 s the change is forced. The chosen lane may be the same
        // one.
        bool tMax = (GameplayData.RaceTime - opponentChangeLaneTime > opponentChangeLaneTimeMax),
        tMin = (GameplayData.RaceTime - opponentChangeLaneTime > opponentChangeLaneTimeMin),
        odds = UnityEngine.Random.Range(0, 1000) < opponentChangeLaneOdds;
                
        if (tMax || (tMin && odds))
        {
            onOpponentRandomChangeLane(chooseLane());
            // Restarts the wait from this moment.
            opponentChangeLaneTime = GameplayData.RaceTime;
        }
    }

    private void onOpponentRandomChangeLane(Lane lane)
    {
        EventManager.OnOpponentRandomChangeLane(lane);
    }

    private void nextLaneHandler(System.Object sender, NextLaneEventArgs e)
    {
        e.NewLane = nextLane(e.CurrentLane, e.Action);
    }

    /// <summary>
    /// These overloads compare x exactly, with no tolerance like Character's deltaOnLane.
    /// </summary>
    public static bool SameLane(Lane l1, Lane l2)
    {
        return l1.Pos == l2.Pos;
    }

    public static bool SameLane(Vector3 pos1, Vector3 pos2)
    {
        return pos1.x == pos2.x;
    }

    public static bool SameLane(Lane lane1, Vector3 pos2)
    {
        return lane1.Pos == pos2.x;
    }
}
