// The start: does the Unity engine's part, as the game's scene would at play time.
// Usage, from the project's root: dotnet run --project example -- <levelid>
using System.Threading;
using UnityEngine;
using Valve.VR;

public static class Program
{
    public static void Main(string[] args)
    {
        SteamVR_Actions.PreInitialize();

        new GameObject("WebServer").AddComponent<WebServerComponent>();
        new GameObject("LevelList").AddComponent<LevelList>();
        new GameObject("GameLoop").AddComponent<GameLoop>().level = new Level { levelid = args[0] };
        CreateController("LeftController", true);
        CreateController("RightController", false);

        // About 60 frames a second, until the program is stopped (Ctrl+C).
        while (true)
        {
            Engine.RunFrame();
            Thread.Sleep(16);
        }
    }

    private static void CreateController(string name, bool left)
    {
        GameObject physicsHand = new GameObject(name + "PhysicsHand");
        physicsHand.AddComponent<XRHandProxy>();
        physicsHand.AddComponent<Renderer>();

        GameObject controller = new GameObject(name);
        controller.AddComponent<XRHandHandler>().left = left;
        controller.AddComponent<Collider>();
        controller.AddComponent<FixedJoint>().connectedBody = physicsHand.AddComponent<Rigidbody>();
    }
}
