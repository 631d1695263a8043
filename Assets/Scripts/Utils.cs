using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Skips the square root, so compare it only with squared thresholds.
    /// </summary>
    public static float DistanceSquare(Vector3 a, Vector3 b)
    {
        return (a - b).sqrMagnitude;
    }
}
