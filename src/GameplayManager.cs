/*
 * Turns race events into shared flags in the static GameplayData. On each physics step of an
 * unpaused race, it advances the race clock and the turbo timer. Turbo is measured in RaceTime, so
 * a pause freezes it along with the clock.
 */
using UnityEngine;

// Keeps GameplayData from the race's events and counts the race time.
public sealed class GameplayManager : MonoBehaviour
{
    public float turboTime = 5f;
    public float turboEndingTime = 1f;
    private float turboStartTime;

    void OnEnable()
    {
        addListeners();
        // Running the end-race handler here puts GameplayData in its off-game, not-playing state,
        // so nothing is counted until StartRace arrives.
        endRaceHandler(this, System.EventArgs.Empty);
    }

    void OnDisable()
    {
        removeListeners();
    }

    void FixedUpdate()
    {
        if (GameplayData.Playing && !GameplayData.Pause)
        {
            GameplayData.RaceTime += Time.fixedDeltaTime;

            if (GameplayData.IsTurboEnabled)
                updateTurbo();
        }
    }

    private void addListeners()
    {
        EventManager.StartRace += startRaceHandler;
        EventManager.EndRace += endRaceHandler;
        EventManager.Pause += pauseHandler;
        EventManager.Resume += resumeHandler;
        EventManager.EnableTurbo += enableTurboHandler;
    }

    private void removeListeners()
    {
        EventManager.StartRace -= startRaceHandler;
        EventManager.EndRace -= endRaceHandler;
        EventManager.Pause -= pauseHandler;
        EventManager.Resume -= resumeHandler;
        EventManager.EnableTurbo -= enableTurboHandler;
    }

    private void updateTurbo()
    {
        // Example with turboTime 5 and turboEndingTime 1, started at race time 10: at 13.5 elapsed
        // is 3.5, enabled and not ending; at 14.5 it is ending; from 15 on, both flags are false.
        float turboElapsed = GameplayData.RaceTime - turboStartTime;
        GameplayData.IsTurboEnabled = turboElapsed < turboTime;
        GameplayData.IsTurboEnding = GameplayData.IsTurboEnabled && turboElapsed > turboTime - turboEndingTime;
    }

    private void startRaceHandler(object sender, StartRaceEventArgs e)
    {
        GameplayData.Playing = true;
        GameplayData.Offgame = false;
        GameplayData.Pause = false;
        GameplayData.IsTurboEnabled = false;
        GameplayData.IsTurboEnding = false;
        GameplayData.RaceTime = 0f;
    }

    private void endRaceHandler(object sender, System.EventArgs e)
    {
        GameplayData.Playing = false;
        GameplayData.Offgame = true;
    }

    private void pauseHandler(object sender, PauseEventArgs e)
    {
        GameplayData.Pause = true;
    }

    private void resumeHandler(object sender, System.EventArgs e)
    {
        GameplayData.Pause = false;
    }

    private void enableTurboHandler(object sender, System.EventArgs e)
    {
        GameplayData.IsTurboEnabled = true;
        GameplayData.IsTurboEnding = false;
        // Because the start is stamped from RaceTime, a second EnableTurbo during a turbo restarts
        // the full turboTime.
        turboStartTime = GameplayData.RaceTime;
    }
}
