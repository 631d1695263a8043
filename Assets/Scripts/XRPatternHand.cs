using System.Collections.Generic;
using UnityEngine;


public class XRPatternHand : XRPattern
{
    //We check for OnControllerIn/Out events as to make sure both that Hand Pattern only interacts with
    //objects that can currently receive said event, and, they must have a collider (or child with collider)
    //in a trigger with our hand before they receive one.
    private List<XRInteractable> inCollision = new List<XRInteractable>();
    
    private XRInteractable latestTarget;

    /// <summary>
    /// Targets the attached object, or else the nearest one in the trigger, and sends in/out and
    /// trigger events whenever the target or the trigger changes.
    /// </summary>
    public override void Update(XRHandState state, XRHandState prev)
    {
        XRInteractable target = null;
        if (hand.attached != null)
        {
            target = hand.attached;
        }
        else
        {
            float minDist = float.PositiveInfinity;
            inCollision.RemoveAll(interactable => !interactable); //Destroyed ones get no trigger exit.
            foreach (var interactable in inCollision)
            {
                // A squared distance keeps the same order as the distance itself.
                float dist = Utils.DistanceSquare(interactable.gameObject.transform.position, gameObject.transform.position);
                if (dist < minDist)
                {
                    minDist = dist;
                    target = interactable;
                }
            }
        }
        

        bool prevTrigger = prev.triggerPressed;
        if (target != latestTarget)
        {
            // A target left while the trigger is held gets TriggerUp; clearing prevTrigger makes
            // the new target get TriggerDown if the trigger is still held.
            if (prevTrigger)
            {
                latestTarget?.OnTriggerUp?.Invoke(hand);
                prevTrigger = false;
            }
            latestTarget?.OnControllerOut?.Invoke(hand);
            target?.OnControllerIn?.Invoke(hand);
            latestTarget = target;
        }

        bool trigger = state.triggerPressed;
        if (target != null) //No transitions, do not check for trigger
        {
            if(trigger != prevTrigger)
            {
                if(trigger)
                {
                    target.OnTriggerDown?.Invoke(hand);
                }
                else
                {
                    target.OnTriggerUp?.Invoke(hand);
                }
            }
        }
    }

    XRInteractable InteractableFromCollider(Collider other)
    {
        // Only colliders with a Rigidbody count, and the XRInteractable may sit on the body or
        // above it.
        return other.attachedRigidbody?.gameObject.GetComponentInParent<XRInteractable>();
    }

    public override void OnTriggerEnter(Collider other)
    {
        // An interactable with several colliders is added once per collider and stays until all of
        // them have exited.
        var interactable = hand.IsTracking() ? InteractableFromCollider(other) : null;

        if(interactable != null)
        {
            inCollision.Add(interactable);
        }
    }
    public override void OnTriggerExit(Collider other)
    {
        var interactable = InteractableFromCollider(other);
        if(interactable != null)
        {
            inCollision.Remove(interactable);
        }
    }
}
