using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene on the engine stand-in; Dispose deactivates it all, so nothing keeps listening.
public abstract class SceneTest : IDisposable
{
    // Inactive, so that inspector fields are set before Awake and OnEnable, as scene loading does.
    protected static GameObject inactive(float x = 0f, float z = 0f)
    {
        var go = new GameObject();
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0f, z);
        return go;
    }

    protected static T active<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    // CoreConfig with two selectable models; gives the models' transforms.
    protected static Transform[] config(GameEnvironment environment)
    {
        var config = inactive().AddComponent<CoreConfig>();
        config.gameEnvironment = environment;
        // Model 0 stands at x -3 and model 1 at x 3, both at z -50; the returned transforms keep
        // this order.
        config.players = new[] { -3f, 3f }.Select(x => new PlayerConfig { playerSelection = inactive(x, -50f) }).ToArray();
        return active(config).players.Select(p => p.playerSelection.transform).ToArray();
    }

    // The race's managers, as the race scene has them.
    protected static void race()
    {
        active(inactive().AddComponent<GameplayManager>());
        active(inactive().AddComponent<LaneManager>());
    }

    protected static T racer<T>(float x) where T : Racer, new()
    {
        var go = inactive(x);
        var racer = go.AddComponent<T>();
        // The body is assigned while the object is still inactive, so it is in place before
        // activation runs Awake and OnEnable.
        racer.rb = go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        return active(racer);
    }

    public void Dispose()
    {
        // Engine is static and shared by every test, so tests in this assembly run one at a time.
        Engine.Clear();
    }
}
