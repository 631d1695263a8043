/*
 * Drives one controller. Start builds its XRHand and three patterns. Each Update polls tracking
 * and button state, runs Init or DeInit on every active pattern when tracking changes, and passes
 * current and previous state to each pattern while tracking. It also keeps a FixedJoint-connected
 * body near the hand. Init and DeInit calls follow tracking state, and trigger collider events are
 * forwarded to the active patterns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;


public class XRHandHandler : MonoBehaviour
{
    public const string theTag = "XRHandHandler";

    public XRHand hand { get; private set; }

    public bool left;
    private XRHandState previousState;

    [Note("GameObjects set as connectedbody on FixedJoint will be (de)activated when controller becomes (un)tracked.")]
    public string note;
    private FixedJoint joint;


    /// <summary>
    /// patternCache holds every pattern ever created, so a disabled one can be re-enabled with its
    /// state kept; patterns holds only the active ones, in call order.
    /// </summary>
    private Dictionary<Type, XRPattern> patternCache = new Dictionary<Type, XRPattern>();
    private List<XRPattern> patterns = new List<XRPattern>();

    private void InitPattern<T>(T pattern) where T : XRPattern
    {
        patternCache.Add(typeof(T), pattern);
        patterns.Add(pattern);

        pattern.hand = hand;
        pattern.gameObject = gameObject;

        //Init for pattern is called in Start or Update,
        //according to current tracking state.
        if(previousState.tracking)
        {
            pattern.Init();
        }
    }

    private void Start()
    {
        tag = theTag;

        hand = new XRHand {
            left = left,
            gameObject = gameObject,
        };
        // Read after hand exists so the first state is real; InitPattern below uses its tracking
        // flag.
        previousState = GetState();

        InitPattern(new XRPatternHand());
        InitPattern(new XRPatternPointer());
        InitPattern(new XRPatternButtonPress());


        TryGetComponent(out joint);

        SetChildrenVisible(previousState.tracking);

        // A connected body with an XRHandProxy receives this hand so code on it can reach the
        // controller.
        var proxy = joint?.connectedBody?.GetComponent<XRHandProxy>();
        if(proxy)
        {
            proxy.hand = hand;
        }
    }

    private XRHandState GetState()
    {
        // Before Start assigns hand, the null checks make every flag false.
        return new XRHandState {
            tracking = hand?.IsTracking() == true,
            triggerPressed = hand?.GetTrigger() == true,
            menuPressed = hand?.GetMenu() == true,
        };
    }

    private void SetChildrenVisible(bool v)
    {
        foreach(Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
        {
            renderer.enabled = v;
        }
        joint?.connectedBody?.gameObject.SetActive(v);
    }
    
    private void Update()
    {
        XRHandState current = GetState();

        try 
        { 
            if(current.tracking != previousState.tracking) 
            { 
                // Iterates a copy because Init or DeInit may enable or disable patterns, which
                // would change the list mid-loop.
                foreach (XRPattern pattern in patterns.ToArray()) 
                {
                    if(current.tracking) 
                    { 
                        pattern.Init(); 
                    } 
                    else 
                    { 
                        pattern.DeInit(); 
                    }
                } 

                SetChildrenVisible(current.tracking);
            }
            //Not else if, we want to also update state in first frame.
            if(current.tracking) 
            { 
                foreach (XRPattern pattern in patterns.ToArray()) 
                { 
                    // A pattern disabled by an earlier pattern's Update this frame is skipped.
                    if(patterns.Contains(pattern))
                    {
                        pattern.Update(current, previousState);
                    }
                } 
            }

            // Skipped while time is effectively paused.
            if(current.tracking && Time.timeScale > 0.001 && joint != null)
            {
                Rigidbody body = joint.connectedBody;
                Quaternion rotDelta = transform.rotation * Quaternion.Inverse(body.transform.rotation);
                // angle is only used in the log line below.
                rotDelta.ToAngleAxis(out float angle, out Vector3 _);

                float distanceSquare = (body.transform.position - transform.position).sqrMagnitude;

                // 0.01 squared is 0.1 units: a body that has drifted further is snapped to the
                // hand pose, with the joint replaced and detached while the body moves, then
                // reconnected.
                if(distanceSquare > 0.01f)
                {
                    Destroy(joint);
                    joint = gameObject.AddComponent<FixedJoint>();
                    Debug.Log($"Reposition {transform.rotation.eulerAngles} {body.transform.rotation.eulerAngles} {angle} {distanceSquare}");
                    joint.connectedBody = null;
                    body.transform.position = transform.position;
                    body.transform.rotation = transform.rotation;
                    joint.connectedBody = body;
                }
            }
        }
        finally 
        { 
            // Updated even when a pattern throws, so the same tracking change is not replayed next
            // frame.
            previousState = current; 
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        foreach (XRPattern pattern in patterns)
        {
            pattern.OnTriggerEnter(other);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        foreach (XRPattern pattern in patterns)
        {
            pattern.OnTriggerExit(other);
        }
    }

    /// <summary>
    /// Only re-adds a type created in Start; an unknown type does nothing and an active one is not
    /// added twice; Init runs only while tracking, as in InitPattern.
    /// </summary>
    public void EnablePattern<T>() where T: XRPattern
    {
        bool found = false;
        foreach (XRPattern pattern in patterns)
        {
            if(pattern.GetType() == typeof(T))
            {
                found = true;
                break;
            }
        }
        if(!found)
        {
            if(patternCache.TryGetValue(typeof(T), out XRPattern cached))
            {
                if(previousState.tracking)
                {
                    cached.Init();
                }
                patterns.Add(cached);
            }
        }
    }
    public void DisablePattern<T>() where T: XRPattern
    {
        // Collected first so the removed instances can be DeInit, but only while tracking, since
        // Init ran only then.
        List<XRPattern> removed = patterns.FindAll(p => p.GetType() == typeof(T));
        patterns.RemoveAll(pattern => pattern.GetType() == typeof(T));
        if(previousState.tracking)
        {
            foreach (XRPattern pattern in removed)
            {
                pattern.DeInit();
            }
        }
    }
}
