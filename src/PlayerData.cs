/*
 * Asset storing level reached, best score and the paths encountered.
 */
using UnityEngine;
 
[CreateAssetMenu(fileName = "PlayerData", menuName = "Player", order = 2)]
public class PlayerData : ScriptableObject
{
    public int LevelReached;
    public int BestScore;
    public Path[] PathsEncountered;
}
