/*
 * Asset holding an array of Path components, created from the Create menu.
 */
using UnityEngine;
 
[CreateAssetMenu(fileName = "Levels", menuName = "Level", order = 1)]
public class Levels : ScriptableObject
{
    public Path[] PathsForLevels;
}
