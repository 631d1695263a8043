using System;
using UnityEngine;
using Valve.VR;
using Xunit;

// The scripts share the stand-ins' scene and controllers, and the server's fixed port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as the game does, with fresh controllers, and leaves an empty scene behind.
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        SteamVR_Actions.PreInitialize();
    }

    public virtual void Dispose()
    {
        // Passing true also finds inactive objects, such as a physics hand hidden while untracked,
        // so none of them reaches the next test.
        foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>(true))
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
