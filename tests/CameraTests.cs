/*
 * Drives CameraFollow and CameraSelection through Engine.Run frames and EventManager events, then
 * checks where the camera stands. startRace sets up a scene with the base class's config and race
 * helpers, adds a player, and gives a camera its CameraFollow values while the camera is still
 * inactive; it then activates the camera and raises StartRace. assertView measures the view as
 * distance behind the player, height, field of view and pitch. A distance of 6, height 3, field of
 * view 60 and pitch 10 is the default view; 9 with the environment's speed-up height, field of
 * view and pitch is the view under turbo, a ramp or a combo. The last test checks the opponent
 * lane timer by counting OpponentRandomChangeLane raises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
    private Player player;
    private Camera cam;

    private void startRace(GameEnvironment environment)
    {
        config(environment);
        race();
        player = racer<Player>(0f);
        var go = inactive();
        cam = go.AddComponent<Camera>();
        var follow = go.AddComponent<CameraFollow>();
        follow.distToPlayerIni = 12f;
        follow.distToPlayerDefault = 6f;
        follow.distToPlayerSpeedUp = 9f;
        follow.heightToPlayerDefault = 3f;
        follow.heightToPlayerSpeedUpLand = 4f;
        follow.heightToPlayerSpeedUpAir = 6f;
        follow.fovDefault = 60f;
        follow.fovSpeedUpLand = 70f;
        follow.fovSpeedUpAir = 80f;
        follow.rotationDefault = 10f;
        follow.rotationSpeedUpLand = 15f;
        follow.rotationSpeedUpAir = 20f;
        follow.shakeHitMaxDisplacement = 0.3f;
        follow.shakeHitSpeed = 0.1f;
        follow.shakeHitDuration = 0.5f;
        // Activation comes only after every value is set, so Awake and OnEnable already see them.
        go.SetActive(true);
        EventManager.OnStartRace();
    }

    // The camera follows in FixedUpdate, before the body's step of this frame.
    private void assertView(float distance, float height, float fov, float pitch)
    {
        // For example, at 20 units a second the body steps 0.4 after the camera has followed, so
        // 0.4 is taken off the player's z before the distance is measured.
        var step = player.rb.velocity.z * Time.fixedDeltaTime;
        Assert.Equal(distance, player.transform.position.z - step - cam.transform.position.z, 0.01);
        Assert.Equal(height, cam.transform.position.y, 0.01);
        Assert.Equal(fov, cam.fieldOfView, 0.01);
        Assert.Equal(pitch, cam.transform.rotation.eulerAngles.x, 0.1);
    }

    [Theory]
    [InlineData(GameEnvironment.Land, 4f, 70f, 15f)]
    [InlineData(GameEnvironment.Air, 6f, 80f, 20f)]
    public void Race_camera_starts_behind_the_player_follows_it_and_takes_the_environment_speed_up(GameEnvironment environment, float height, float fov, float pitch)
    {
        startRace(environment);
        Engine.Run(1);
        // On the first frame the camera uses distToPlayerIni (12), not the default of 6.
        Assert.Equal(12f, player.transform.position.z - cam.transform.position.z, 0.01);
        Assert.Equal(3f, cam.transform.position.y, 0.01);
        Assert.Equal(10f, cam.transform.rotation.eulerAngles.x, 0.1);
        Assert.Equal(60f, cam.fieldOfView);
        // 300 frames are 6 s of race: long enough for the player to pass z 50 and for the view to
        // settle at its defaults.
        Engine.Run(300);
        Assert.True(player.transform.position.z > 50f);
        assertView(6f, 3f, 60f, 10f);
        EventManager.OnEnableTurbo();
        // After 2 s of turbo the view has reached the speed-up values from the theory row, and the
        // body has reached turboSpeed.
        Engine.Run(100);
        assertView(9f, height, fov, pitch);
        Assert.Equal(player.turboSpeed, player.rb.velocity.z, 0.01);
    }

    [Fact]
    public void Zoom_follows_turbo_faster_after_a_ramp_returns_after_it_and_follows_combo()
    {
        startRace(GameEnvironment.Land);
        Engine.Run(300);
        EventManager.OnEnableTurbo();
        Engine.Run(15);
        // A ramp raised 15 frames into turbo keeps the full speed-up view 15 frames later.
        EventManager.OnJumpRamp();
        Engine.Run(15);
        assertView(9f, 4f, 70f, 15f);
        Engine.Run(200);
        // 200 frames later the field of view is partway between 60 and 70, so it is returning to
        // the default gradually.
        Assert.InRange(cam.fieldOfView, 60.5f, 69.5f);
        Engine.Run(300);
        assertView(6f, 3f, 60f, 10f);
        Assert.Equal(player.speed, player.rb.velocity.z, 0.01);
        GameplayData.ComboAmount = 1;
        Engine.Run(50);
        // ComboAmount is static, so it is reset before later tests run; no frame runs in between,
        // so the view still reflects combo 1.
        GameplayData.ComboAmount = 0;
        assertView(9f, 4f, 70f, 15f);
    }

    [Fact]
    public void Shake_swings_the_camera_to_and_fro_then_settles_on_x_0()
    {
        startRace(GameEnvironment.Land);
        Engine.Run(300);
        EventManager.OnCameraShake();
        var xs = new List<float>();
        for (int i = 0; i < 24; i++)
        {
            Engine.Run(1);
            xs.Add(cam.transform.position.x);
        }
        // Over 24 frames the camera swings more than 0.2 to each side and stays within 0.41 of
        // centre.
        Assert.True(xs.Max() > 0.2f && xs.Min() < -0.2f);
        Assert.All(xs, x => Assert.InRange(x, -0.41f, 0.41f));
        // After 26 frames, 0.52 s, the shakeHitDuration of 0.5 has passed and x is exactly 0
        // again.
        Engine.Run(2);
        Assert.Equal(0f, cam.transform.position.x);
    }

    [Fact]
    public void Selection_camera_flies_to_the_focused_model_swings_holds_in_the_race_and_starts_over()
    {
        // config returns the models' transforms, read here as models[0] and models[1].
        var models = config(GameEnvironment.Land);
        active(inactive().AddComponent<GameplayManager>());
        var go = inactive();
        go.AddComponent<Camera>();
        var selection = go.AddComponent<CameraSelection>();
        selection.iniPosFromPlayerLand = new Vector3(0f, 5f, -15f);
        selection.posFromPlayerLand = new Vector3(0f, 2f, -5f);
        selection.rotationLand = new Vector3(10f, 0f, 0f);
        // maxDistZoom 0.5 is why the camera must stay within 0.51 of its spot during the swing.
        selection.maxDistZoom = 0.5f;
        selection.zoomInc = 0.01f;
        var view = active(selection).transform;
        // How far the camera stands from the spot posFromPlayerLand in front of the given model.
        Func<int, Vector3> offset = model => view.position - (models[model].position + selection.posFromPlayerLand);
        EventManager.OnLoadingEnded();
        EventManager.OnFocusPlayer(0);
        Engine.Run(300);
        var zs = new List<float>();
        for (int i = 0; i < 200; i++)
        {
            Engine.Run(1);
            zs.Add(offset(0).z);
            Assert.True(offset(0).magnitude < 0.51f);
        }
        // The zoom swing carries z more than 0.2 to each side of the spot.
        Assert.True(zs.Max() > 0.2f && zs.Min() < -0.2f);
        Assert.Equal(10f, view.rotation.eulerAngles.x, 0.1);
        EventManager.OnFocusPlayer(1);
        Engine.Run(100);
        Assert.True(offset(1).magnitude < 0.51f);
        // Once the race starts, the selection camera holds its position for 50 frames.
        EventManager.OnStartRace();
        var held = view.position;
        Engine.Run(50);
        Assert.Equal(held, view.position);
        EventManager.OnEndRace();
        Engine.Run(1);
        // One frame after EndRace the camera is back at its starting offset from the focused
        // model, which is still model 1.
        Assert.Equal(models[1].position + selection.iniPosFromPlayerLand, view.position);
    }

    [Fact]
    public void Opponent_lane_changes_come_after_TimeMax_of_race_time_not_in_pause_and_StartRace_starts_the_wait_over()
    {
        race();
        int changes = 0;
        EventHandler<ChangeLaneEventArgs> count = (sender, e) => changes++;
        EventManager.OpponentRandomChangeLane += count;
        try
        {
            EventManager.OnStartRace();
            // TimeMin 0.5, TimeMax 1 and odds 0: there is no change after 45 frames (0.9 s) and
            // exactly one by 55 frames (1.1 s).
            EventManager.OnInitializeOpponent(0.5f, 1f, 0);
            Engine.Run(45);
            Assert.Equal(0, changes);
            Engine.Run(10);
            Assert.Equal(1, changes);
            EventManager.OnPause(false);
            // While paused, 100 frames (2 s) bring no change.
            Engine.Run(100);
            Assert.Equal(1, changes);
            EventManager.OnResume();
            // StartRace restarts the wait, so the same 0.9 s and 1.1 s bounds hold again.
            EventManager.OnStartRace();
            Engine.Run(45);
            Assert.Equal(1, changes);
            Engine.Run(10);
            Assert.Equal(2, changes);
        }
        finally
        {
            // EventManager events are static, so the handler is removed even when an assertion
            // fails, keeping it out of later tests.
            EventManager.OpponentRandomChangeLane -= count;
        }
    }
}
