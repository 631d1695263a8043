/*
 * Tags its object so menu-button presses can find it and call OnMenuDown or OnMenuUp.
 */
using System;
using UnityEngine;

public class XRButtonResponder : MonoBehaviour
{
    public const string theTag = "XRButtonResponder";

    public Action OnMenuDown;
    public Action OnMenuUp;

    void Start()
    {
        tag = theTag;
    }
}
