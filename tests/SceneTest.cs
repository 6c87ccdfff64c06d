using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene on the engine stand-in; Dispose deactivates it all, so nothing keeps listening.
public abstract class SceneTest : IDisposable
{
    // Inactive, so that inspector fields are set before Awake and OnEnable, as scene loading does.
    protected static GameObject inactive()
    {
        var go = new GameObject();
        go.SetActive(false);
        return go;
    }

    protected static T active<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    public void Dispose()
    {
        Engine.Clear();
    }
}
