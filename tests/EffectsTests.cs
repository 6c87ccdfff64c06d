/*
 * Checks the visual scripts Flicker, SkyboxRotator and TrackAnimator, the two opponent animation
 * scripts, and LaneManager's answers to events; each runs on one object that is built inactive and
 * activated after its values are set. Frames convert to time at 0.02 s each. checkOpponent plays
 * one scenario against the legacy Animation version and the Mecanim Animator version, reading each
 * through three delegates: hit, run and run speed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests : SceneTest
{
    [Fact]
    public void Flicker_swings_the_scale_within_range_of_its_start()
    {
        var flicker = inactive().AddComponent<Flicker>();
        flicker.transform.localScale = new Vector3(10f, 5f, 1f);
        active(flicker);
        var xs = new List<float>();
        for (int i = 0; i < 10; i++)
        {
            Engine.Run(1);
            xs.Add(flicker.transform.localScale.x);
            Assert.InRange(flicker.transform.localScale.y, 4f, 6f);
        }
        // Over 10 frames x stays within 1 of its start of 10 and falls on both sides of it, while
        // y stays within 1 of its start of 5.
        Assert.All(xs, x => Assert.InRange(x, 9f, 11f));
        Assert.True(xs.Min() < 10f && xs.Max() > 10f);
    }

    [Fact]
    public void SkyboxRotator_turns_the_skybox_with_time()
    {
        RenderSettings.skybox = new Material();
        active(inactive().AddComponent<SkyboxRotator>()).speed = 3f;
        Engine.Run(10);
        // The rotation is speed 3 times Time.time, to 4 decimal places.
        Assert.Equal(Time.time * 3f, RenderSettings.skybox.GetFloat("_Rotation"), 4);
    }

    [Fact]
    public void TrackAnimator_scrolls_the_texture_back_each_fixed_step()
    {
        var go = inactive();
        var track = go.AddComponent<Renderer>();
        go.AddComponent<TrackAnimator>().speed = 5f;
        go.SetActive(true);
        Engine.Run(4);
        // The offset moves toward negative x as the frames run.
        Assert.Equal(-0.2f, track.material.GetTextureOffset("_MainTex").x, 4);
    }

    [Fact]
    public void Legacy_opponent_runs_is_hit_from_behind_and_pauses()
    {
        var go = inactive();
        var anim = go.AddComponent<Animation>();
        anim.AddClip(new AnimationClip { length = 1f }, "Run");
        anim.AddClip(new AnimationClip { length = 0.5f }, "Hit");
        var opponent = go.AddComponent<OpponentLegacyAnimation>();
        opponent.anim = anim;
        opponent.runSpeed = 1.5f;
        go.SetActive(true);
        checkOpponent(go, () => anim.IsPlaying("Hit"), () => anim.IsPlaying("Run"), () => anim["Run"].speed);
    }

    [Fact]
    public void Mecanim_opponent_runs_is_hit_from_behind_and_pauses()
    {
        var go = inactive();
        var anim = go.AddComponent<Animator>();
        anim.stateLengths["run"] = 1f;
        anim.stateLengths["hit"] = 0.5f;
        // For Mecanim the run speed is the Animator's own speed, so 1.5 is set there rather than
        // on the script.
        anim.speed = 1.5f;
        go.AddComponent<OpponentMecanimAnimation>().anim = anim;
        go.SetActive(true);
        checkOpponent(go, () => anim.GetBool("hit"), () => anim.GetBool("run"), () => anim.speed);
    }

    // Hit lasts 0.5 s and the run's speed is 1.5.
    private static void checkOpponent(GameObject opponent, Func<bool> hit, Func<bool> run, Func<float> runSpeed)
    {
        Assert.True(run());
        // A hit on another object's transform and a hit not from behind both leave the run
        // playing.
        EventManager.OnOpponentHit(new GameObject().transform, true);
        EventManager.OnOpponentHit(opponent.transform, false);
        Assert.True(run() && !hit());
        EventManager.OnOpponentHit(opponent.transform, true);
        Assert.True(hit() && !run());
        // After 20 frames (0.4 s) the hit is still on; after 26 frames (0.52 s) it has ended and
        // the run plays again.
        Engine.Run(20);
        Assert.True(hit());
        Engine.Run(6);
        Assert.True(run() && !hit());
        EventManager.OnPause(false);
        // Pause sets the run speed to 0 at once, without a frame; Resume restores 1.5.
        Assert.Equal(0f, runSpeed());
        EventManager.OnResume();
        Assert.Equal(1.5f, runSpeed());
    }

    [Fact]
    public void LaneManager_answers_next_lane_and_spawn_lane()
    {
        // Only a LaneManager is present and no race has started, yet the answers still come back.
        active(inactive().AddComponent<LaneManager>());
        // One step in the input's direction; at either edge the same lane comes back.
        Assert.Same(Lane.MiddleRight, EventManager.OnNextLane(Lane.Middle, InputAction.Right).NewLane);
        Assert.Same(Lane.MiddleLeft, EventManager.OnNextLane(Lane.Middle, InputAction.Left).NewLane);
        Assert.Same(Lane.Left, EventManager.OnNextLane(Lane.Left, InputAction.Left).NewLane);
        Assert.Same(Lane.Right, EventManager.OnNextLane(Lane.Right, InputAction.Right).NewLane);
        // 200 spawns reach all five lanes; ordering both sides by Pos compares them as sets.
        var spawned = Enumerable.Range(0, 200).Select(i => EventManager.OnSpawnFreeObj().LaneIni).Distinct();
        Assert.Equal(new[] { Lane.Left, Lane.MiddleLeft, Lane.Middle, Lane.MiddleRight, Lane.Right }.OrderBy(l => l.Pos), spawned.OrderBy(l => l.Pos));
    }
}
