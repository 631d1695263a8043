/*
 * Makes an interactable follow the hand while the trigger is held. It reparents the object to the
 * hand's object and marks it as the hand's attached object; release restores the parent recorded
 * on enable.
 */
using UnityEngine;

[RequireComponent(typeof(XRInteractable))]
public class XRHoldable : MonoBehaviour
{
    private Transform originalParent;
    XRInteractable interactable;

    void OnEnable()
    {
        originalParent = transform.parent;
        interactable = GetComponent<XRInteractable>();
        if(interactable == null)
        {
            enabled = false;
            return;
        }
        interactable.OnTriggerDown += OnTriggerDown;
        interactable.OnTriggerUp += OnTriggerUp;
    }

    private void OnDisable()
    {
        interactable.OnTriggerDown -= OnTriggerDown;
        interactable.OnTriggerUp -= OnTriggerUp;
    }

    private void OnTriggerDown(XRHand hand)
    {
        // While set, XRPatternHand keeps targeting this object instead of closer ones.
        hand.attached = interactable;
        transform.SetParent(hand.gameObject.transform);
    }
    private void OnTriggerUp(XRHand hand)
    {
        hand.attached = null;
        transform.SetParent(originalParent);
    }
}
