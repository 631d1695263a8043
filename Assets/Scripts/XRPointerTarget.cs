/*
 * Turns hover notifications from hands into pointer and trigger events for one object. HoverStart
 * and HoverEnd keep a list of hovering hands, each with its last trigger state. Update polls those
 * hands every frame and raises OnTriggerDown or OnTriggerUp when a hand's state flips.
 * OnPointerOver fires when the list goes from empty to occupied, and OnPointerOut fires when it
 * empties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public delegate void Action();
public delegate void XRHandAction(XRHand hand);

public class XRPointerTarget : MonoBehaviour {

    /// <summary>
    /// Shadows the top-level Action delegate, so OnPointerOver and OnPointerOut use this nested
    /// type.
    /// </summary>
    public delegate void Action();

    class XRHandTriggered {
        public XRHand hand;
        public bool wasTriggered;
    }
    /// <summary>
    /// Start applies this layer once to the object and all its descendants, so changing the value
    /// later does not move objects already set.
    /// </summary>
    public static int PointerTargetLayer = 9;

    public XRHandAction OnTriggerUp;
    public XRHandAction OnTriggerDown;

    public Action OnPointerOver;
    public Action OnPointerOut;


    private List<XRHandTriggered> hovers = new List<XRHandTriggered>();


    void Start () {
        SetLayer(transform);
    }

    void SetLayer(Transform t) {
        t.gameObject.layer = PointerTargetLayer;
        for (int i = 0; i < t.childCount; ++i) {
            SetLayer(t.GetChild(i));
        }
    }

    void Update() {

        // Execute trigger up / down.
        foreach (var hover in hovers.ToArray()) {
            // Iterating a copy lets a handler call HoverStart or HoverEnd without disturbing the
            // loop.
            bool press = hover.hand.GetTrigger();
            if (press != hover.wasTriggered) {
                if (press) {
                    OnTriggerDown?.Invoke(hover.hand);
                }
                else {
                    OnTriggerUp?.Invoke(hover.hand);
                }
            }
            hover.wasTriggered = press;
        }
    }

    public void HoverStart(XRHand hand) {
        if (hovers.Count == 0) {
            OnPointerOver?.Invoke();
        }
        // A repeated HoverStart for the same hand adds nothing.
        if (!hovers.Exists(hover => hover.hand == hand)) {
            bool press = hand.GetTrigger();
            hovers.Add(new XRHandTriggered {
                hand = hand,
                wasTriggered = press
            });

            if (press) {
                OnTriggerDown?.Invoke(hand);
            }
        }
    }

    public void HoverEnd(XRHand hand) {
        // Read before removal, so a hand that leaves while held gets a matching OnTriggerUp.
        bool press = hovers.Exists(hover => hover.wasTriggered && hover.hand == hand);

        hovers.RemoveAll(hover => hover.hand == hand);

        if (press) {
            OnTriggerUp?.Invoke(hand);
        }

        if (hovers.Count == 0) {
            OnPointerOut?.Invoke();
        }
    }
}

public struct XRHandState {
    public bool tracking;
    public bool triggerPressed;
    public bool menuPressed;
}
