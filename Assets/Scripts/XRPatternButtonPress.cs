/*
 * Turns menu-button edges into scene-wide events: a press calls OnMenuDown and a release calls
 * OnMenuUp on every tagged XRButtonResponder.
 */
using UnityEngine;

public class XRPatternButtonPress : XRPattern
{
    public override void Init() { }

    public override void Update(XRHandState state, XRHandState previous)
    {
        // Comparing with the previous frame fires once per edge; each tracked hand runs its own
        // copy, so either controller triggers the responders.
        if (state.menuPressed && !previous.menuPressed)
        {
            foreach (GameObject button in GameObject.FindGameObjectsWithTag(XRButtonResponder.theTag))
            {
                button.GetComponent<XRButtonResponder>()?.OnMenuDown?.Invoke();
            }
        }
        else if (!state.menuPressed && previous.menuPressed)
        {
            foreach (GameObject button in GameObject.FindGameObjectsWithTag(XRButtonResponder.theTag))
            {
                button.GetComponent<XRButtonResponder>()?.OnMenuUp?.Invoke();
            }
        }
    }
}
