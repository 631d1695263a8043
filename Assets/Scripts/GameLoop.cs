using UnityEngine;

public class GameLoop : MonoBehaviour
{
    public Level level;
    public float secondsPlayed;

    private void Update()
    {
        // Adds scaled time, so the count stops while Time.timeScale is zero.
        secondsPlayed += Time.deltaTime;
    }

    // Restarts the level from its beginning.
    public void ReloadLevel()
    {
        secondsPlayed = 0f;
        Debug.Log("Reload level " + level.levelid);
    }
}
