/*
 * Base for per-hand behaviours run by XRHandHandler, which sets hand and gameObject, calls Init
 * and DeInit as tracking starts and stops, and calls Update only while tracking.
 */
using UnityEngine;

public abstract class XRPattern
{
    public abstract void Update(XRHandState state, XRHandState previous);
    /// <summary>
    /// Applies to every hand handler object found by tag in the scene.
    /// </summary>
    public static void DisablePattern<T>() where T : XRPattern
    {
        foreach (GameObject hand in GameObject.FindGameObjectsWithTag(XRHandHandler.theTag))
        {
            hand.GetComponent<XRHandHandler>()?.DisablePattern<T>();
        }
    }
    public static void EnablePattern<T>() where T: XRPattern
    {
        foreach (GameObject handObj in GameObject.FindGameObjectsWithTag(XRHandHandler.theTag))
        {
            handObj.GetComponent<XRHandHandler>()?.EnablePattern<T>();
        }
    }
    public XRHand hand;
    public GameObject gameObject;

    public virtual void Init(){}

    public virtual void DeInit(){}

    public virtual void OnTriggerEnter(Collider other) {}
    public virtual void OnTriggerExit(Collider other) {}
}
