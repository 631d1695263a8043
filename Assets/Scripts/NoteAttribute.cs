using UnityEngine;

/// <summary>
/// Attaches a fixed text to a serialized field, as on XRHandHandler.note.
/// </summary>
public class NoteAttribute : PropertyAttribute
{
    public readonly string text;

    public NoteAttribute(string text)
    {
        this.text = text;
    }
}
