// Stand-in for the SteamVR plugin's actions and the controllers behind them: no headset runtime runs here.
// What a controller reports (buttons, pose, velocity) is plain state per source that the host sets,
// and each vibration executed is recorded per source, as the controller's motor would receive it.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    public enum SteamVR_Input_Sources
    {
        Any,
        LeftHand,
        RightHand,
    }

    public interface ISteamVR_Action_In
    {
    }

    public interface ISteamVR_Action_Out
    {
    }

    public abstract class SteamVR_Action
    {
        // Nothing here looks an action up by its path.
        public static T Create<T>(string newActionPath) where T : SteamVR_Action, new()
        {
            return new T();
        }

        public T GetCopy<T>() where T : SteamVR_Action
        {
            return (T)this;
        }
    }

    public class SteamVR_Action_Boolean : SteamVR_Action, ISteamVR_Action_In
    {
        private readonly Dictionary<SteamVR_Input_Sources, bool> states = new Dictionary<SteamVR_Input_Sources, bool>();

        public bool GetState(SteamVR_Input_Sources inputSource)
        {
            return states.TryGetValue(inputSource, out bool state) && state;
        }

        // The controller's button, pressed or not.
        public void SetState(SteamVR_Input_Sources inputSource, bool state)
        {
            states[inputSource] = state;
        }
    }

    public class SteamVR_Action_Pose : SteamVR_Action, ISteamVR_Action_In
    {
        private readonly Dictionary<SteamVR_Input_Sources, (bool valid, Vector3 localPosition, Vector3 velocity)> poses =
            new Dictionary<SteamVR_Input_Sources, (bool valid, Vector3 localPosition, Vector3 velocity)>();

        public bool GetPoseIsValid(SteamVR_Input_Sources inputSource)
        {
            return poses.TryGetValue(inputSource, out var pose) && pose.valid;
        }

        public Vector3 GetLocalPosition(SteamVR_Input_Sources inputSource)
        {
            return poses.TryGetValue(inputSource, out var pose) ? pose.localPosition : Vector3.zero;
        }

        public Vector3 GetVelocity(SteamVR_Input_Sources inputSource)
        {
            return poses.TryGetValue(inputSource, out var pose) ? pose.velocity : Vector3.zero;
        }

        // What the controller's tracking reports.
        public void SetPose(SteamVR_Input_Sources inputSource, bool valid, Vector3 localPosition, Vector3 velocity)
        {
            poses[inputSource] = (valid, localPosition, velocity);
        }
    }

    public class SteamVR_Action_Skeleton : SteamVR_Action_Pose
    {
    }

    public class SteamVR_Action_Single : SteamVR_Action, ISteamVR_Action_In
    {
    }

    public class SteamVR_Action_Vector2 : SteamVR_Action, ISteamVR_Action_In
    {
    }

    public class SteamVR_Action_Vector3 : SteamVR_Action, ISteamVR_Action_In
    {
    }

    public class SteamVR_Action_Vibration : SteamVR_Action, ISteamVR_Action_Out
    {
        private readonly Dictionary<SteamVR_Input_Sources, List<(float, float, float, float)>> executed =
            new Dictionary<SteamVR_Input_Sources, List<(float, float, float, float)>>();

        public void Execute(float secondsFromNow, float durationSeconds, float frequency, float amplitude, SteamVR_Input_Sources inputSource)
        {
            GetExecuted(inputSource).Add((secondsFromNow, durationSeconds, frequency, amplitude));
        }

        // The vibrations that the source's controller received: (secondsFromNow, durationSeconds, frequency, amplitude).
        public List<(float, float, float, float)> GetExecuted(SteamVR_Input_Sources inputSource)
        {
            if (!executed.TryGetValue(inputSource, out var received))
            {
                received = executed[inputSource] = new List<(float, float, float, float)>();
            }
            return received;
        }
    }
}
