/*
 * Holds the XRHand assigned by the hand handler whose joint connects here.
 */
using UnityEngine;
using Valve.VR;

public class XRHandProxy : MonoBehaviour
{
    public XRHand hand;
}
