using System.Collections.Generic;
using UnityEngine;

public class LevelList : MonoBehaviour
{
    // The ids that the menu draws.
    public List<string> levels = new List<string>();
    public Level updatedLevel;

    /// <summary>
    /// The list is kept, not copied, so every menu refreshed together shares one instance.
    /// </summary>
    public void ShowLevels(List<string> levels)
    {
        this.levels = levels;
        Debug.Log("Levels: " + string.Join(", ", levels));
    }

    public void UpdateLevel(List<string> levels, Level level)
    {
        updatedLevel = level;
        ShowLevels(levels);
    }
}
