/*
 * Checks how racers move through Engine.Run frames: the Player changing lane by input, an Opponent
 * following the lanes that LaneManager raises, pause and smooth pause acting on the Rigidbody, and
 * positions taken from the collider, along with LaneManager.SameLane. Each test sets up its scene
 * with the base class's race and racer helpers, raises StartRace, then reads transform and body
 * values after a number of frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : SceneTest
{
    [Fact]
    public void Player_changes_lane_by_input_without_swinging_and_stays_at_the_edge()
    {
        race();
        var player = racer<Player>(0f);
        EventManager.OnStartRace();
        // A racer starting at x 0 steps right from Middle and reaches MiddleRight within 35 frames
        // (0.7 s).
        EventManager.OnPlayerInputKey(InputAction.Right);
        var xs = new List<float>();
        for (int i = 0; i < 35; i++)
        {
            Engine.Run(1);
            xs.Add(player.transform.position.x);
        }
        // x only ever grows, so the move never overshoots and swings back.
        Assert.Equal(xs.OrderBy(x => x), xs);
        Assert.Equal(Lane.MiddleRight.Pos, xs.Last(), 0.1);
        // Two Rights reach Right and then stay there at the edge; a Left returns to MiddleRight,
        // and CurrentLane must be the very same Lane instance.
        foreach (var (action, lane) in new[] { (InputAction.Right, Lane.Right), (InputAction.Right, Lane.Right), (InputAction.Left, Lane.MiddleRight) })
        {
            EventManager.OnPlayerInputKey(action);
            Engine.Run(35);
            Assert.Equal(lane.Pos, player.transform.position.x, 0.1);
            Assert.Same(lane, player.CurrentLane);
        }
    }

    [Fact]
    public void Opponent_reaches_each_lane_that_LaneManager_raises()
    {
        race();
        var opponent = racer<Opponent>(0f);
        var raised = new List<Lane>();
        var xWhenRaised = new List<float>();
        // Records where the opponent stands at the moment each lane is raised.
        EventHandler<ChangeLaneEventArgs> record = (sender, e) => { raised.Add(e.Lane); xWhenRaised.Add(opponent.transform.position.x); };
        EventManager.OpponentRandomChangeLane += record;
        try
        {
            EventManager.OnStartRace();
            EventManager.OnInitializeOpponent(9f, 3f, 0);
            // 1000 frames are 20 s of race time.
            Engine.Run(1000);
        }
        finally
        {
            EventManager.OpponentRandomChangeLane -= record;
        }
        Assert.True(raised.Count > 5);
        // Each raise finds the opponent already at the previous raised lane; the first raise is
        // skipped because nothing was raised before it.
        for (int i = 1; i < raised.Count; i++)
            Assert.Equal(raised[i - 1].Pos, xWhenRaised[i], 0.1);
    }

    [Fact]
    public void Pause_stops_the_body_smooth_pause_brakes_first_and_resume_gives_the_velocity_back()
    {
        race();
        var player = racer<Player>(0f);
        EventManager.OnStartRace();
        // 50 frames (1 s) let the player reach speed before pausing.
        Engine.Run(50);
        var velocity = player.rb.velocity;
        EventManager.OnPause(false);
        var paused = player.transform.position;
        Engine.Run(10);
        Assert.Equal(paused, player.transform.position);
        EventManager.OnResume();
        // Resume gives back the stored velocity at once, before any frame runs.
        Assert.Equal(velocity, player.rb.velocity);
        EventManager.OnPause(true);
        Engine.Run(1);
        // One frame into a smooth pause the body is braking: still faster than 1 but at least 0.1
        // slower than before.
        Assert.InRange(player.rb.velocity.z, 1f, velocity.z - 0.1f);
        Engine.Run(100);
        paused = player.transform.position;
        Engine.Run(10);
        Assert.Equal(paused, player.transform.position);
        // After 100 frames the body has stopped and is kinematic.
        Assert.True(player.rb.isKinematic);
    }

    [Fact]
    public void Positions_follow_the_collider_as_the_body_moves_and_SameLane_compares_by_x()
    {
        race();
        // x 3.5 is inside MiddleRight, as the SameLane checks below expect.
        var player = racer<Player>(3.5f);
        var box = player.GetComponent<BoxCollider>();
        box.center = new Vector3(0f, 1f, 0f);
        // Size (2, 2, 4) gives extents (1, 1, 2): front and back lie 2 from the centre on z, and
        // left and right lie 1 from it on x.
        box.size = new Vector3(2f, 2f, 4f);
        EventManager.OnStartRace();
        Engine.Run(20);
        var center = player.transform.position + box.center;
        // The body has moved, so the positions are taken from the current transform rather than
        // from the start.
        Assert.True(center.z > 0.5f);
        Assert.Equal(center, player.GetCenterPos());
        Assert.Equal(center + new Vector3(0f, 0f, 2f), player.GetFrontPos());
        Assert.Equal(center - new Vector3(0f, 0f, 2f), player.GetBackPos());
        Assert.Equal(center - new Vector3(1f, 0f, 0f), player.GetLeftPos());
        Assert.Equal(center + new Vector3(1f, 0f, 0f), player.GetRightPos());
        Assert.True(LaneManager.SameLane(Lane.MiddleRight, player.transform.position));
        Assert.False(LaneManager.SameLane(Lane.Right, player.transform.position));
        Assert.True(LaneManager.SameLane(Lane.Left, Lane.Left));
        Assert.False(LaneManager.SameLane(Lane.Left, Lane.MiddleLeft));
        // Vector SameLane compares x alone: y and z differ here, yet both x values are 7.
        Assert.True(LaneManager.SameLane(new Vector3(7f, 0f, 1f), new Vector3(7f, 2f, 9f)));
        Assert.False(LaneManager.SameLane(new Vector3(7f, 0f, 1f), new Vector3(0f, 0f, 1f)));
    }
}
