/*
 * Holds an ID that tutorial steps can match to pick an object.
 */
using UnityEngine;

public class TutorialTarget : MonoBehaviour
{
    public string targetID;
}
