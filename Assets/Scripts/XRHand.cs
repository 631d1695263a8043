/*
 * Reads one SteamVR controller, chosen by left, for tracking, trigger, menu, velocity and haptics;
 * the button and haptic calls first activate the mySet action set if it is inactive.
 */
using UnityEngine;
using Valve.VR;

public class XRHand
{
    public GameObject gameObject;
    public XRInteractable attached;
    
    public bool left;
    SteamVR_Input_Sources Source { get => left ? SteamVR_Input_Sources.LeftHand : SteamVR_Input_Sources.RightHand; }



    public bool IsTracking()
    {
        SteamVR_Input_Sources source = Source;
        // The pose must be valid and away from the origin: sqrMagnitude above 1e-10 means more
        // than 1e-5 units from it, so a zeroed pose counts as untracked.
        return SteamVR_Actions._default.Pose.GetPoseIsValid(source) && SteamVR_Actions._default.Pose.GetLocalPosition(source).sqrMagnitude > 0.0000000001f;
    }

    public bool GetTrigger()
    {
        if(!SteamVR_Actions.mySet.IsActive())
        {
            SteamVR_Actions.mySet.Activate(SteamVR_Input_Sources.Any);
        }
        return SteamVR_Actions.mySet.Trigger.GetState(Source);
    }
    public bool GetMenu()
    {
        if(!SteamVR_Actions.mySet.IsActive())
        {
            SteamVR_Actions.mySet.Activate(SteamVR_Input_Sources.Any);
        }
        return SteamVR_Actions.mySet.Menu.GetState(Source);
    }

    public Vector3 Velocity { get => SteamVR_Actions._default.Pose.GetVelocity(Source); }

    public void TriggerHaptics(float secondsFromNow, float durationSeconds, float frequency, float amplitude)
    {
        if(!SteamVR_Actions.mySet.IsActive())
        {
            SteamVR_Actions.mySet.Activate(SteamVR_Input_Sources.Any);
        }

        SteamVR_Actions.mySet.Haptics.Execute(secondsFromNow, durationSeconds, frequency, amplitude, Source);
    }
    public void TriggerHapticPulse()
    {
        // A 0.1 second pulse starting now at 70 Hz and amplitude 150.
        TriggerHaptics(0f, 0.1f, 70, 150);
    }
}
