/*
 * Tests XRHandHandler against simulated SteamVR input. Each test builds controllers with
 * CreateHand, sets pose tracking with Track, drives buttons with Press, and advances the scene
 * with Engine.RunFrame before asserting. Input state lives on the static SteamVR_Actions, so Track
 * may come before or after a hand is created. The tests cover how tracking drives visibility,
 * which interactable a touch selects, holding, laser pointer events and length, menu broadcasts,
 * switching the pointer pattern off and on for every hand, and per-controller haptics, velocity
 * and physics-hand reseating.
 */
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;
using Xunit;

public class XRHandTests : SceneTest
{
    private static SteamVR_Input_Sources Source(bool left)
    {
        return left ? SteamVR_Input_Sources.LeftHand : SteamVR_Input_Sources.RightHand;
    }

    private static void Track(bool left, bool valid, Vector3 velocity = default)
    {
        // Every pose sits at (0, 1, 0); only validity and velocity vary, and velocity defaults to
        // zero.
        SteamVR_Actions.default_Pose.SetPose(Source(left), valid, new Vector3(0f, 1f, 0f), velocity);
    }

    private static void Press(SteamVR_Action_Boolean button, bool pressed)
    {
        // Presses always come from the right-hand source, so every test that presses buttons uses
        // a right controller (left = false).
        button.SetState(SteamVR_Input_Sources.RightHand, pressed);
        // One frame lets the handler see the new button state before the caller asserts.
        Engine.RunFrame();
    }

    // A controller as the game's scene has it: the hand, its collider, and a physics hand held by a FixedJoint.
    private static XRHandHandler CreateHand(bool left, Vector3 position)
    {
        GameObject physicsHand = new GameObject("PhysicsHand");
        physicsHand.transform.position = position;
        // The proxy on the physics hand must end up sharing the controller's hand object, as the
        // first test asserts.
        physicsHand.AddComponent<XRHandProxy>();
        physicsHand.AddComponent<Renderer>();

        GameObject controller = new GameObject("Controller");
        controller.transform.position = position;
        XRHandHandler handler = controller.AddComponent<XRHandHandler>();
        handler.left = left;
        // The controller's reach radius is 0.1. Bodies at z = 0.05 and z = 0.1 with radius 0.05
        // both overlap it, while z = 5 does not.
        controller.AddComponent<Collider>().radius = 0.1f;
        controller.AddComponent<FixedJoint>().connectedBody = physicsHand.AddComponent<Rigidbody>();
        return handler;
    }

    private static GameObject CreateBody(string name, Vector3 position)
    {
        GameObject body = new GameObject(name);
        body.transform.position = position;
        body.AddComponent<Rigidbody>();
        body.AddComponent<Collider>().radius = 0.05f;
        return body;
    }

    private static Transform Pointer(XRHandHandler handler)
    {
        for (int i = 0; i < handler.transform.childCount; i++)
        {
            // The pointer is found by the name Unity gives an instantiated clone; null means the
            // pointer pattern is not active on this hand.
            if (handler.transform.GetChild(i).name == "pointer(Clone)")
            {
                return handler.transform.GetChild(i);
            }
        }
        return null;
    }

    [Fact]
    public void TrackingShowsTheHandAndStartsItsPatterns()
    {
        XRHandHandler handler = CreateHand(false, Vector3.zero);
        Renderer model = new GameObject("Model").AddComponent<Renderer>();
        model.transform.parent = handler.transform;
        GameObject physicsHand = handler.GetComponent<FixedJoint>().connectedBody.gameObject;
        // Before any pose is valid, the model renderer is off, the physics hand is inactive and
        // there is no pointer.
        Engine.RunFrame();
        Assert.False(model.enabled);
        Assert.False(physicsHand.activeSelf);
        Assert.Null(Pointer(handler));
        // Both the handler and the proxy must refer to the same hand instance.
        Assert.Same(handler.hand, physicsHand.GetComponent<XRHandProxy>().hand);

        Track(false, true);
        Engine.RunFrame();
        Assert.True(model.enabled);
        Assert.True(physicsHand.activeSelf);
        Assert.NotNull(Pointer(handler));

        // Losing tracking must undo everything that gaining it turned on.
        Track(false, false);
        Engine.RunFrame();
        Assert.False(model.enabled);
        Assert.False(physicsHand.activeSelf);
        Assert.Null(Pointer(handler));
    }

    [Fact]
    public void TouchChoosesTheNearerInteractableAndPassesTheTrigger()
    {
        Track(false, true);
        CreateHand(false, Vector3.zero);
        XRInteractable near = CreateBody("Near", new Vector3(0f, 0f, 0.05f)).AddComponent<XRInteractable>();
        XRInteractable far = CreateBody("Far", new Vector3(0f, 0f, 0.1f)).AddComponent<XRInteractable>();
        // Both bodies are in reach, but only the nearer one is marked as touched.
        Engine.RunFrame();
        Assert.True(near.IsControllerIn);
        Assert.False(far.IsControllerIn);

        Press(SteamVR_Actions.mySet_Trigger, true);
        // The trigger is passed only to the touched interactable.
        Assert.True(near.IsTriggerDown);
        Press(SteamVR_Actions.mySet_Trigger, false);
        Assert.False(near.IsTriggerDown);

        // Once the nearer body leaves, the touch moves to the remaining one.
        near.transform.position = new Vector3(0f, 0f, 5f);
        Engine.RunFrame();
        Assert.False(near.IsControllerIn);
        Assert.True(far.IsControllerIn);
        far.transform.position = new Vector3(0f, 0f, 5f);
        Engine.RunFrame();
        Assert.False(far.IsControllerIn);

        // Unity sends no trigger exit for what is destroyed.
        near.transform.position = new Vector3(0f, 0f, 0.05f);
        far.transform.position = new Vector3(0f, 0f, 0.1f);
        Engine.RunFrame();
        // Because no exit arrives, the handler must drop the destroyed body by itself and fall
        // back to the other.
        UnityEngine.Object.Destroy(near.gameObject);
        Engine.RunFrame();
        Assert.True(far.IsControllerIn);

        // What leaves while the hand is untracked is forgotten too.
        Track(false, false);
        Engine.RunFrame();
        // The body leaves while the hand is untracked, so it must not still count as touched once
        // tracking returns.
        far.transform.position = new Vector3(0f, 0f, 5f);
        Engine.RunFrame();
        Track(false, true);
        Engine.RunFrame();
        Assert.False(far.IsControllerIn);
    }

    [Fact]
    public void HeldObjectMovesWithTheHandUntilReleased()
    {
        Track(false, true);
        XRHandHandler handler = CreateHand(false, Vector3.zero);
        Transform shelf = new GameObject("Shelf").transform;
        GameObject item = CreateBody("Item", new Vector3(0f, 0f, 0.05f));
        item.transform.parent = shelf;
        item.AddComponent<XRHoldable>();

        // Pressing the trigger over a holdable attaches it and reparents it under the controller.
        Press(SteamVR_Actions.mySet_Trigger, true);
        Assert.Same(item.GetComponent<XRInteractable>(), handler.hand.attached);
        Assert.Same(handler.transform, item.transform.parent);
        handler.transform.position = new Vector3(1f, 0f, 0f);
        // The item keeps its local offset: the hand's (1, 0, 0) plus the original (0, 0, 0.05)
        // gives (1, 0, 0.05).
        Assert.Equal(new Vector3(1f, 0f, 0.05f), item.transform.position);

        Press(SteamVR_Actions.mySet_Trigger, false);
        Assert.Null(handler.hand.attached);
        // Releasing restores the original parent and leaves the item's world position where the
        // hand carried it.
        Assert.Same(shelf, item.transform.parent);
        Assert.Equal(new Vector3(1f, 0f, 0.05f), item.transform.position);
    }

    [Fact]
    public void LaserPointerHoversAndClicksTargets()
    {
        Track(false, true);
        XRHandHandler handler = CreateHand(false, Vector3.zero);
        GameObject board = new GameObject("Board");
        board.transform.position = new Vector3(0f, 0f, 5f);
        // The board needs a collider so the pointer ray can hit it.
        board.AddComponent<Collider>();
        XRPointerTarget target = board.AddComponent<XRPointerTarget>();
        List<string> events = new List<string>();
        target.OnPointerOver += () => events.Add("over");
        target.OnPointerOut += () => events.Add("out");
        target.OnTriggerDown += hand => events.Add(hand == handler.hand ? "down" : "other");
        target.OnTriggerUp += hand => events.Add(hand == handler.hand ? "up" : "other");

        Engine.RunFrame();
        // While the ray hits the board, the pointer is shorter than its full length of 20 asserted
        // below.
        Assert.Equal(2.25f, Pointer(handler).localScale.z);
        Press(SteamVR_Actions.mySet_Trigger, true);
        Press(SteamVR_Actions.mySet_Trigger, false);
        // This press is never released. Moving off the board must therefore send "up" before
        // "out".
        Press(SteamVR_Actions.mySet_Trigger, true);
        // Shifting the controller to x = 5 takes the forward ray off the board at x = 0.
        handler.transform.position = new Vector3(5f, 0f, 0f);
        Engine.RunFrame();
        Assert.Equal(new[] { "over", "down", "up", "down", "up", "out" }, events);
        Assert.Equal(20f, Pointer(handler).localScale.z);
    }

    [Fact]
    public void MenuButtonReachesEveryResponder()
    {
        Track(false, true);
        CreateHand(false, Vector3.zero);
        List<string> events = new List<string>();
        // Two responders show that the menu button is broadcast to each one, not only the first.
        for (int i = 0; i < 2; i++)
        {
            XRButtonResponder responder = new GameObject("Button").AddComponent<XRButtonResponder>();
            responder.OnMenuDown += () => events.Add("down");
            responder.OnMenuUp += () => events.Add("up");
        }
        Engine.RunFrame();
        Press(SteamVR_Actions.mySet_Menu, true);
        // Both responders get "down" before any "up" exists, so press and release are delivered
        // separately.
        Assert.Equal(new[] { "down", "down" }, events);
        Press(SteamVR_Actions.mySet_Menu, false);
        Assert.Equal(new[] { "down", "down", "up", "up" }, events);
    }

    [Fact]
    public void PointerPatternIsTakenFromEveryHandAndGivenBack()
    {
        Track(true, true);
        Track(false, true);
        XRHandHandler left = CreateHand(true, Vector3.zero);
        XRHandHandler right = CreateHand(false, new Vector3(1f, 0f, 0f));
        Engine.RunFrame();

        // Disabling the pattern by type removes the pointer from both hands at once.
        XRPattern.DisablePattern<XRPatternPointer>();
        Engine.RunFrame();
        Assert.Null(Pointer(left));
        Assert.Null(Pointer(right));

        // Enabling the pattern again brings a pointer back on each tracked hand.
        XRPattern.EnablePattern<XRPatternPointer>();
        Engine.RunFrame();
        Assert.NotNull(Pointer(left));
        Assert.NotNull(Pointer(right));
    }

    [Fact]
    public void HapticPulseGoesToItsOwnController()
    {
        // No pose is tracked here, and the pulse is still expected to go out.
        XRHandHandler left = CreateHand(true, Vector3.zero);
        CreateHand(false, new Vector3(1f, 0f, 0f));
        Engine.RunFrame();

        left.hand.TriggerHapticPulse();
        // Exactly one pulse is recorded, and only for the left source; the right controller gets
        // none.
        Assert.Equal(new[] { (0f, 0.1f, 70f, 150f) }, SteamVR_Actions.mySet_Haptics.GetExecuted(SteamVR_Input_Sources.LeftHand));
        Assert.Empty(SteamVR_Actions.mySet_Haptics.GetExecuted(SteamVR_Input_Sources.RightHand));
    }

    [Fact]
    public void VelocityComesFromItsOwnController()
    {
        Track(true, true, new Vector3(1f, 0f, 0f));
        Track(false, true, new Vector3(0f, 2f, 0f));
        XRHandHandler left = CreateHand(true, Vector3.zero);
        XRHandHandler right = CreateHand(false, new Vector3(1f, 0f, 0f));
        Engine.RunFrame();
        // Each hand reports the velocity of its own source, not of the other controller.
        Assert.Equal(new Vector3(1f, 0f, 0f), left.hand.Velocity);
        Assert.Equal(new Vector3(0f, 2f, 0f), right.hand.Velocity);
    }

    [Fact]
    public void PhysicsHandIsPutBackWhenItFallsBehind()
    {
        Track(false, true);
        XRHandHandler handler = CreateHand(false, Vector3.zero);
        FixedJoint joint = handler.GetComponent<FixedJoint>();
        Rigidbody body = joint.connectedBody;
        Engine.RunFrame();

        handler.transform.position = new Vector3(0f, 0f, 0.05f);
        // A 0.05 offset is small enough that the physics hand stays put and keeps its joint.
        Engine.RunFrame();
        Assert.Equal(Vector3.zero, body.transform.position);
        Assert.Same(joint, handler.GetComponent<FixedJoint>());

        handler.transform.position = new Vector3(0f, 0f, 0.5f);
        // A 0.5 offset is too far, so the physics hand is moved to the controller and its joint is
        // rebuilt.
        Engine.RunFrame();
        Assert.Equal(new Vector3(0f, 0f, 0.5f), body.transform.position);
        // Unity's overloaded bool conversion is false for a destroyed component, so the old joint
        // is gone.
        Assert.False(joint);
        // The replacement joint connects the same physics body rather than a new one.
        Assert.Same(body, handler.GetComponent<FixedJoint>().connectedBody);
    }
}
