/*
 * Builds the challenge list from a fixed id/name table and reads each completion flag from
 * storage, false when unsaved; Init clears first, so repeated calls rebuild instead of
 * duplicating.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The challenges and whether each one is completed (saved as "Challenge.Completed.&lt;id&gt;").</summary>
public class ChallengeManager : MonoBehaviour
{
    private static readonly string[,] CHALLENGES =
    {
        { "headshots", "Kill 10 enemies with headshots" },
        { "grenades", "Kill 5 enemies with grenades" },
        { "melee", "Kill 3 enemies with a melee weapon" }
    };

    private readonly List<Challenge> _challenges = new List<Challenge>();

    public static ChallengeManager Create()
    {
        return new GameObject("ChallengeManager").AddComponent<ChallengeManager>();
    }

    public void Init()
    {
        _challenges.Clear();
        // GetLength(0) is the row count, three here; column 0 holds the id and column 1 the name.
        for (int i = 0; i < CHALLENGES.GetLength(0); i++)
        {
            string id = CHALLENGES[i, 0];
            _challenges.Add(new Challenge(id, CHALLENGES[i, 1], StorageHelper.ReadBool("Challenge.Completed." + id, false)));
        }
    }
}
