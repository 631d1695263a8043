// Stand-in for the SteamVR plugin's action sets and its input registry: no headset runtime runs here.
namespace Valve.VR
{
    public class SteamVR_ActionSet
    {
        private bool active;

        public static T Create<T>(string newSetPath) where T : SteamVR_ActionSet, new()
        {
            return new T();
        }

        public T GetCopy<T>() where T : SteamVR_ActionSet
        {
            return (T)this;
        }

        public bool IsActive()
        {
            return active;
        }

        public void Activate(SteamVR_Input_Sources activateForSource)
        {
            active = true;
        }
    }

    public static class SteamVR_Input
    {
        public static SteamVR_ActionSet[] actionSets;
        public static SteamVR_Action[] actions;
        public static ISteamVR_Action_In[] actionsIn;
        public static ISteamVR_Action_Out[] actionsOut;
        public static SteamVR_Action_Vibration[] actionsVibration;
        public static SteamVR_Action_Pose[] actionsPose;
        public static SteamVR_Action_Boolean[] actionsBoolean;
        public static SteamVR_Action_Single[] actionsSingle;
        public static SteamVR_Action_Vector2[] actionsVector2;
        public static SteamVR_Action_Vector3[] actionsVector3;
        public static SteamVR_Action_Skeleton[] actionsSkeleton;
        public static ISteamVR_Action_In[] actionsNonPoseNonSkeletonIn;

        // The plugin builds its lookups by path here; nothing in this project looks an action up by path.
        public static void PreinitializeActionSetDictionaries()
        {
        }

        public static void PreinitializeActionDictionaries()
        {
        }

        public static void PreinitializeFinishActionSets()
        {
        }
    }
}
