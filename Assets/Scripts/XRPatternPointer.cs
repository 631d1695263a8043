/*
 * Shows a pointer ray from the hand while tracked and reports hover start and end to
 * XRPointerTarget objects it hits; Init creates the pointer object, and DeInit ends any hover and
 * destroys it.
 */
using UnityEngine;
using Valve.VR;


public class XRPatternPointer: XRPattern
{
    GameObject pointer;
    XRPointerTarget lastTarget;

    public override void Init()
    {
        pointer = GameObject.Instantiate(Resources.Load<GameObject>("pointer"));
        pointer.transform.parent = gameObject.transform;
        pointer.transform.localPosition = Vector3.zero;
        pointer.transform.localRotation = Quaternion.identity;
        pointer.transform.localScale = Vector3.one;
    }
    public override void DeInit()
    {
        lastTarget?.HoverEnd(hand);
        lastTarget = null;
        GameObject.Destroy(pointer);
        pointer = null;
    }

    public override void Update(XRHandState state, XRHandState previous)
    {
        // Only the pointer target layer is tested, up to 100 units, and trigger colliders count as
        // hits.
        bool rayCast = Physics.Raycast(gameObject.transform.position, gameObject.transform.forward, out RaycastHit raycastHit, 100f, 1 << XRPointerTarget.PointerTargetLayer, QueryTriggerInteraction.Collide);
        if (rayCast)
        {
            XRPointerTarget newTarget = raycastHit.collider.gameObject.GetComponent<XRPointerTarget>();
            if(!newTarget)
            {
                // The hit collider may sit on a child of the target object.
                newTarget = raycastHit.collider.gameObject.GetComponentInParent<XRPointerTarget>();
            }
            if(newTarget != lastTarget)
            {
                lastTarget?.HoverEnd(hand);
                newTarget?.HoverStart(hand);
            }
                    
            // Z scale is half the hit distance, so a hit at 6 units gives 3; a miss uses 20.
            pointer.transform.localScale = new Vector3(1f, 1f, raycastHit.distance / 2f);
            lastTarget = newTarget;
        }
        else
        {
            pointer.transform.localScale = new Vector3(1f, 1f, 20f);
                    
            lastTarget?.HoverEnd(hand);
            lastTarget = null;
        }
    }
}
