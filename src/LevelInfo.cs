/*
 * Per-level settings set in the inspector: length, the position and maximum fight duration of two
 * bosses, and the indices of the foods and the dragon the level unlocks.
 */
using UnityEngine;

[System.Serializable]
public class LevelInfo
{
    public string levelName;

    [Tooltip("Navigator Lenght")]
    public float levelLength;

    [Space]
    [Tooltip("Boss Position in percent")]
    public float boss1Pos;
    public float boss2Pos;

    [Space]
    [Tooltip("Boss Fight Max Duration in second")]
    public float boss1Dur;
    public float boss2Dur;

    [Space]
    public int[] unlockedFoodIdx;
    public int unlockedDragonIdx;
}
