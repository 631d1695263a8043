/*
 * Event hub between a hand and an object: hand patterns raise these events, and Start subscribes
 * handlers that keep IsControllerIn and IsTriggerDown in step with them.
 */
using UnityEngine;

public class XRInteractable : MonoBehaviour
{
    public delegate void Action(XRHand hand);

    public Action OnTriggerDown;
    public Action OnTriggerUp;
    public Action OnControllerIn;
    public Action OnControllerOut;


    public bool IsControllerIn;
    public bool IsTriggerDown;

    public void Start()
    {
        OnControllerIn += hand => IsControllerIn = true;
        OnControllerOut += hand =>  IsControllerIn = false;

        OnTriggerDown += hand => IsTriggerDown = true;
        OnTriggerUp += hand => IsTriggerDown = false;
    }
}
