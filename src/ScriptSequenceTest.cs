/*
 * Unity component whose only method, Start, has an empty body.
 */
using UnityEngine;

public class ScriptSequenceTest : MonoBehaviour
{
    void Start()
    {
    }
}
