/*
 * Registers a fixed group of SteamVR input action sets and actions by path string, exposes each
 * through a static getter, and sorts the actions into typed arrays on SteamVR_Input. PreInitialize
 * drives the sequence: both sets are created and published, the set dictionaries are built, then
 * each action is created from its path, grouped by direction and value type, and the action
 * dictionaries and set finishing step follow. Private static fields hold the one created instance
 * of each set or action. Every public static getter returns GetCopy of its field rather than the
 * field itself.
 */
namespace Valve.VR
{
	/// <summary>
	/// Each property reads through the matching static getter on SteamVR_Actions, so it yields that
	/// getter's GetCopy result and depends on PreInitActions having assigned the backing field.
	/// </summary>
	public class SteamVR_Input_ActionSet_mySet : SteamVR_ActionSet
	{
		public virtual SteamVR_Action_Boolean Trigger { get { return SteamVR_Actions.mySet_Trigger; } }
		public virtual SteamVR_Action_Boolean Menu { get { return SteamVR_Actions.mySet_Menu; } }
		public virtual SteamVR_Action_Vibration Haptics { get { return SteamVR_Actions.mySet_Haptics; } }
	}
	
	public class SteamVR_Actions
	{
		//-------------------------------------------------//
		// default                                         //
		//-------------------------------------------------//
		private static SteamVR_Input_ActionSet_default p__default;
		
		/// <summary>
		/// The leading underscore is needed because default is a reserved word in C# and cannot be
		/// a property name on its own.
		/// </summary>
		public static SteamVR_Input_ActionSet_default _default
		{
			get
			{
				return p__default.GetCopy<SteamVR_Input_ActionSet_default>();
			}
		}

		//-------------------------------------------------//
		// mySet                                           //
		//-------------------------------------------------//
		private static SteamVR_Input_ActionSet_mySet p_mySet;
		
		public static SteamVR_Input_ActionSet_mySet mySet
		{
			get
			{
				return p_mySet.GetCopy<SteamVR_Input_ActionSet_mySet>();
			}
		}
		
		/// <summary>
		/// Creates the two sets from their paths and must run before any action is created, since
		/// every action path in PreInitActions begins with one of these set paths.
		/// </summary>
		private static void StartPreInitActionSets()
		{
			p__default = SteamVR_ActionSet.Create<SteamVR_Input_ActionSet_default>("/actions/default");
			p_mySet = SteamVR_ActionSet.Create<SteamVR_Input_ActionSet_mySet>("/actions/mySet");
			
			// The array is filled through the public getters, so it holds GetCopy results rather
			// than the private fields; index 0 is the default set and index 1 is mySet.
			SteamVR_Input.actionSets = new SteamVR_ActionSet[] {
				_default, mySet
			};
		}
		
		//-------------------------------------------------//
		// default_InteractUI                              //
		//-------------------------------------------------//
		private static SteamVR_Action_Boolean p_default_InteractUI;
		
		/// <summary>
		/// This getter and the ones below all follow the same pattern: each read calls GetCopy on
		/// the field that PreInitActions assigned, so they are only meaningful after PreInitActions
		/// has run.
		/// </summary>
		public static SteamVR_Action_Boolean default_InteractUI
		{
			get
			{
				return p_default_InteractUI.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		//-------------------------------------------------//
		// default_Teleport                                //
		//-------------------------------------------------//
		private static SteamVR_Action_Boolean p_default_Teleport;
		
		public static SteamVR_Action_Boolean default_Teleport
		{
			get
			{
				return p_default_Teleport.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		//-------------------------------------------------//
		// default_GrabPinch                               //
		//-------------------------------------------------//
		private static SteamVR_Action_Boolean p_default_GrabPinch;
		
		public static SteamVR_Action_Boolean default_GrabPinch
		{
			get
			{
				return p_default_GrabPinch.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		//-------------------------------------------------//
		// default_GrabGrip                                //
		//-------------------------------------------------//
		private static SteamVR_Action_Boolean p_default_GrabGrip;
		
		public static SteamVR_Action_Boolean default_GrabGrip
		{
			get
			{
				return p_default_GrabGrip.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		//-------------------------------------------------//
		// default_Pose                                    //
		//-------------------------------------------------//
		private static SteamVR_Action_Pose p_default_Pose;
		
		public static SteamVR_Action_Pose default_Pose
		{
			get
			{
				return p_default_Pose.GetCopy<SteamVR_Action_Pose>();
			}
		}

		//-------------------------------------------------//
		// default_SkeletonLeftHand                        //
		//-------------------------------------------------//
		private static SteamVR_Action_Skeleton p_default_SkeletonLeftHand;
		
		public static SteamVR_Action_Skeleton default_SkeletonLeftHand
		{
			get
			{
				return p_default_SkeletonLeftHand.GetCopy<SteamVR_Action_Skeleton>();
			}
		}

		//-------------------------------------------------//
		// default_SkeletonRightHand                       //
		//-------------------------------------------------//
		private static SteamVR_Action_Skeleton p_default_SkeletonRightHand;
		
		public static SteamVR_Action_Skeleton default_SkeletonRightHand
		{
			get
			{
				return p_default_SkeletonRightHand.GetCopy<SteamVR_Action_Skeleton>();
			}
		}

		//-------------------------------------------------//
		// default_Squeeze                                 //
		//-------------------------------------------------//
		private static SteamVR_Action_Single p_default_Squeeze;
		
		public static SteamVR_Action_Single default_Squeeze
		{
			get
			{
				return p_default_Squeeze.GetCopy<SteamVR_Action_Single>();
			}
		}

		//-------------------------------------------------//
		// default_Haptic                                  //
		//-------------------------------------------------//
		private static SteamVR_Action_Vibration p_default_Haptic;
		
		/// <summary>
		/// The two vibration actions are the only ones created under an out path, which is why they
		/// are left out of every input array in InitializeActionArrays.
		/// </summary>
		public static SteamVR_Action_Vibration default_Haptic
		{
			get
			{
				return p_default_Haptic.GetCopy<SteamVR_Action_Vibration>();
			}
		}
		
		//-------------------------------------------------//
		// mySet_Trigger                                   //
		//-------------------------------------------------//
		private static SteamVR_Action_Boolean p_mySet_Trigger;
		
		public static SteamVR_Action_Boolean mySet_Trigger
		{
			get
			{
				return p_mySet_Trigger.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		//-------------------------------------------------//
		// mySet_Menu                                      //
		//-------------------------------------------------//
		private static SteamVR_Action_Boolean p_mySet_Menu;
		
		public static SteamVR_Action_Boolean mySet_Menu
		{
			get
			{
				return p_mySet_Menu.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		//-------------------------------------------------//
		// mySet_Haptics                                   //
		//-------------------------------------------------//
		private static SteamVR_Action_Vibration p_mySet_Haptics;
		
		public static SteamVR_Action_Vibration mySet_Haptics
		{
			get
			{
				return p_mySet_Haptics.GetCopy<SteamVR_Action_Vibration>();
			}
		}
		
		/// <summary>
		/// Reads every action through its getter, so it must run after PreInitActions; one action
		/// can sit in several arrays, e.g. default_Haptic appears in actions, actionsOut and
		/// actionsVibration.
		/// </summary>
		private static void InitializeActionArrays()
		{
			// Holds all 12 actions, both sets included, in declaration order.
			SteamVR_Input.actions = new SteamVR_Action[] {
				default_InteractUI, default_Teleport, default_GrabPinch, default_GrabGrip, default_Pose, default_SkeletonLeftHand, default_SkeletonRightHand, default_Squeeze, default_Haptic, mySet_Trigger, mySet_Menu, mySet_Haptics
			};

			// The 12 actions minus the two vibration outputs leaves these 10 inputs.
			SteamVR_Input.actionsIn = new ISteamVR_Action_In[] {
				default_InteractUI, default_Teleport, default_GrabPinch, default_GrabGrip, default_Pose, default_SkeletonLeftHand, default_SkeletonRightHand, default_Squeeze, mySet_Trigger, mySet_Menu
			};

			// Holds the same two actions as actionsVibration, typed by the output interface
			// instead of the concrete class.
			SteamVR_Input.actionsOut = new ISteamVR_Action_Out[] {
				default_Haptic, mySet_Haptics
			};

			SteamVR_Input.actionsVibration = new SteamVR_Action_Vibration[] {
				default_Haptic, mySet_Haptics
			};

			SteamVR_Input.actionsPose = new SteamVR_Action_Pose[] {
				default_Pose
			};

			SteamVR_Input.actionsBoolean = new SteamVR_Action_Boolean[] {
				default_InteractUI, default_Teleport, default_GrabPinch, default_GrabGrip, mySet_Trigger, mySet_Menu
			};

			SteamVR_Input.actionsSingle = new SteamVR_Action_Single[] {
				default_Squeeze
			};

			// No Vector2 or Vector3 action is declared, so these arrays are allocated with zero
			// length rather than left null.
			SteamVR_Input.actionsVector2 = new SteamVR_Action_Vector2[] {
				
			};

			SteamVR_Input.actionsVector3 = new SteamVR_Action_Vector3[] {
				
			};

			SteamVR_Input.actionsSkeleton = new SteamVR_Action_Skeleton[] {
				default_SkeletonLeftHand, default_SkeletonRightHand
			};

			// The 10 inputs minus Pose and the two skeleton actions leave these 7, covering the
			// boolean and single-value inputs.
			SteamVR_Input.actionsNonPoseNonSkeletonIn = new ISteamVR_Action_In[] {
				default_InteractUI, default_Teleport, default_GrabPinch, default_GrabGrip, default_Squeeze, mySet_Trigger, mySet_Menu
			};
		}
		
		/// <summary>
		/// Each path has the form /actions/&lt;set&gt;/&lt;in|out&gt;/&lt;name&gt;, and the set
		/// segment must match a path created in StartPreInitActionSets; a renamed path here also
		/// changes which action the getters return.
		/// </summary>
		private static void PreInitActions()
		{
			p_default_InteractUI = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/InteractUI");
			p_default_Teleport = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Teleport");
			p_default_GrabPinch = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/GrabPinch");
			p_default_GrabGrip = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/GrabGrip");
			p_default_Pose = SteamVR_Action.Create<SteamVR_Action_Pose>("/actions/default/in/Pose");
			p_default_SkeletonLeftHand = SteamVR_Action.Create<SteamVR_Action_Skeleton>("/actions/default/in/SkeletonLeftHand");
			p_default_SkeletonRightHand = SteamVR_Action.Create<SteamVR_Action_Skeleton>("/actions/default/in/SkeletonRightHand");
			p_default_Squeeze = SteamVR_Action.Create<SteamVR_Action_Single>("/actions/default/in/Squeeze");
			p_default_Haptic = SteamVR_Action.Create<SteamVR_Action_Vibration>("/actions/default/out/Haptic");
			p_mySet_Trigger = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/mySet/in/Trigger");
			p_mySet_Menu = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/mySet/in/Menu");
			// mySet uses Haptics where the default set uses Haptic, so the two vibration actions
			// have distinct paths.
			p_mySet_Haptics = SteamVR_Action.Create<SteamVR_Action_Vibration>("/actions/mySet/out/Haptics");

		}
		
		/// <summary>
		/// The order matters: sets and their dictionaries come first, actions are created before
		/// the arrays that read them through the getters, and the action dictionaries and set
		/// finishing step run only once both sets and actions exist.
		/// </summary>
		public static void PreInitialize()
		{
			StartPreInitActionSets(); //have to do this one first
			SteamVR_Input.PreinitializeActionSetDictionaries();
			
			PreInitActions();
			InitializeActionArrays();
			// Called only after InitializeActionArrays has filled every SteamVR_Input array,
			// including the empty ones.
			SteamVR_Input.PreinitializeActionDictionaries();
			SteamVR_Input.PreinitializeFinishActionSets();
		}
	}
}
