namespace Valve.VR
{
	public class SteamVR_Input_ActionSet_default : SteamVR_ActionSet
	{
		/// <summary>
		/// Reads the shared SteamVR_Actions.default_Pose on every access instead of storing it.
		/// </summary>
		public virtual SteamVR_Action_Pose Pose { get { return SteamVR_Actions.default_Pose; } }
	}
}
