/*
 * A static hub of events: each On method builds its argument object and raises the matching event
 * with a null sender, and does nothing when no handler is subscribed. The events are static, so
 * they keep every subscriber referenced until it unsubscribes, which GameplayManager and Racer do
 * in OnDisable. OnSpawnFreeObj and OnNextLane work as queries: they pass one argument object to
 * each handler in turn and then return it, so the caller reads what the handlers wrote.
 */
using System;
using UnityEngine;

public static class EventManager
{
    public static event EventHandler<StartRaceEventArgs> StartRace;
    public static event EventHandler EndRace;
    public static event EventHandler LoadingEnded;
    public static event EventHandler<FocusPlayerEventArgs> FocusPlayer;
    public static event EventHandler<SelectToPlayEventArgs> SelectToPlay;
    public static event EventHandler CameraShake;
    public static event EventHandler EnableTurbo;
    public static event EventHandler JumpRamp;
    public static event EventHandler<PlayerInputKeyEventArgs> PlayerInputKey;
    public static event EventHandler<SpawnFreeObjEventArgs> SpawnFreeObj;
    public static event EventHandler<NextLaneEventArgs> NextLane;
    public static event EventHandler<InitializeOpponentEventArgs> InitializeOpponent;
    public static event EventHandler<OpponentHitEventArgs> OpponentHit;
    public static event EventHandler<PauseEventArgs> Pause;
    public static event EventHandler Resume;
    public static event EventHandler<ChangeLaneEventArgs> PlayerChangeLane;
    public static event EventHandler<ChangeLaneEventArgs> OpponentRandomChangeLane;

    public static void OnStartRace()
    {
        // GameplayManager resets GameplayData and each enabled Racer starts running on this event,
        // with handlers called in the order they subscribed.
        StartRace?.Invoke(null, new StartRaceEventArgs());
    }

    public static void OnEndRace()
    {
        // Also stops each enabled Racer and sets its velocity to zero, through EndRunningHandler.
        EndRace?.Invoke(null, EventArgs.Empty);
    }

    public static void OnLoadingEnded()
    {
        LoadingEnded?.Invoke(null, EventArgs.Empty);
    }

    public static void OnFocusPlayer(int focusedPlayer)
    {
        FocusPlayer?.Invoke(null, new FocusPlayerEventArgs { FocusedPlayer = focusedPlayer });
    }

    public static void OnSelectToPlay()
    {
        SelectToPlay?.Invoke(null, new SelectToPlayEventArgs());
    }

    public static void OnCameraShake()
    {
        CameraShake?.Invoke(null, EventArgs.Empty);
    }

    public static void OnEnableTurbo()
    {
        EnableTurbo?.Invoke(null, EventArgs.Empty);
    }

    public static void OnJumpRamp()
    {
        JumpRamp?.Invoke(null, EventArgs.Empty);
    }

    public static void OnPlayerInputKey(InputAction inputAction)
    {
        PlayerInputKey?.Invoke(null, new PlayerInputKeyEventArgs { InputAction = inputAction });
    }

    // The handlers fill in LaneIni.
    public static SpawnFreeObjEventArgs OnSpawnFreeObj()
    {
        var e = new SpawnFreeObjEventArgs();
        // With several handlers, each sees what the one before it set, and the last writer wins.
        // With none, LaneIni keeps default(Lane).
        SpawnFreeObj?.Invoke(null, e);
        return e;
    }

    // The handlers fill in NewLane.
    public static NextLaneEventArgs OnNextLane(Lane currentLane, InputAction action)
    {
        var e = new NextLaneEventArgs { CurrentLane = currentLane, Action = action };
        // When nothing is subscribed, NewLane stays at default(Lane) rather than CurrentLane, so a
        // caller reads that default.
        NextLane?.Invoke(null, e);
        return e;
    }

    public static void OnInitializeOpponent(float timeMin, float timeMax, int odds)
    {
        InitializeOpponent?.Invoke(null, new InitializeOpponentEventArgs { TimeMin = timeMin, TimeMax = timeMax, Odds = odds });
    }

    public static void OnOpponentHit(Transform myTransform, bool backHit)
    {
        OpponentHit?.Invoke(null, new OpponentHitEventArgs { MyTransform = myTransform, BackHit = backHit });
    }

    public static void OnPause(bool smoothPause)
    {
        Pause?.Invoke(null, new PauseEventArgs { SmoothPause = smoothPause });
    }

    public static void OnResume()
    {
        Resume?.Invoke(null, EventArgs.Empty);
    }

    public static void OnPlayerChangeLane(Lane lane)
    {
        PlayerChangeLane?.Invoke(null, new ChangeLaneEventArgs { Lane = lane });
    }

    public static void OnOpponentRandomChangeLane(Lane lane)
    {
        OpponentRandomChangeLane?.Invoke(null, new ChangeLaneEventArgs { Lane = lane });
    }
}
