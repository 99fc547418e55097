/*
 * Colours the player and leaves a trail of echoes behind it. Start picks a colour combination
 * index that is saved and kept for the current level, applies its player colour and stores it as
 * the game manager's selected combination, which PlayerEcho reads when enabled. While the last
 * movement event reported moving, Update takes an echo from the pool at the player's position
 * under the path transform every startTimeBetween seconds.
 */
using System;
using TMPro;
using UnityEngine;
 
 
public class PlayerEffectController : MonoBehaviour
 
{
    
    [SerializeField]
    private Transform playerTransform;
    [SerializeField]
    private Transform pathTransform;
    [SerializeField]
    private SpriteRenderer playerSprite;
    
    private bool canProduce;
    private float timeBetween ;
    [SerializeField]
    private float startTimeBetween ;
    /// <summary>
    /// Key under which the chosen level and index are saved as JSON.
    /// </summary>
    private const string PlayerCombin = "PlayerCombination_Level";
    
    private GameManager_EventMaster gm
    {
        get { return GameManager_EventMaster.Instance; }
    }
 
    // Start is called before the first frame update
     
    private void Start()
    {
        int combinationNo = GetCombinationNo();
      playerSprite.color = gm.colorCombinations.combinationList[combinationNo].playerColor;
        // PlayerEcho.OnEnable reads selectedCombination, so echoes enabled after this line get
        // this scheme's colours.
        gm.selectedCombination = gm.colorCombinations.combinationList[combinationNo];
 
    }
 
    /// <summary>
    /// Reuses the saved index while LevelReached is unchanged. On a new level it picks a different
    /// index (if there is more than one) and saves it, so the colours stay fixed for a level across restarts.
    /// </summary>
    int GetCombinationNo()
    {
        int combinationNo = 0; 
        string data = User.GetData<string>(PlayerCombin);
        
        if (string.IsNullOrEmpty(data)) 
        {
            // The index is in 0 to Count-1; with an empty list Random.Range returns 0 and Start's
            // indexing then fails, so the list must not be empty.
            combinationNo = UnityEngine.Random.Range(0, gm.colorCombinations.combinationList.Count);
            PlayerColorCombination playerColorCombination = new PlayerColorCombination(GameManager_EventMaster.Instance.PlayerData.LevelReached, combinationNo);
            string json = JsonUtility.ToJson(playerColorCombination);
            User.SetData(PlayerCombin, json);
        }
        else
        {
           // Saved data looks like {"level":3,"combinNo":1}.
           PlayerColorCombination playerCombination =   JsonUtility.FromJson<PlayerColorCombination>(data);
           // With saved {level 3, combinNo 1}: LevelReached 3 reuses index 1, while LevelReached 4
           // draws a new index other than 1 and saves it with level 4.
           if (playerCombination.level == GameManager_EventMaster.Instance.PlayerData.LevelReached)
           {
               combinationNo = playerCombination.combinNo;
           }
           else
           {
               combinationNo = UnityEngine.Random.Range(0, gm.colorCombinations.combinationList.Count);
               // Rerolls until the index differs, so a new level never keeps the previous scheme
               // unless it is the only one.
               while (combinationNo == playerCombination.combinNo && gm.colorCombinations.combinationList.Count > 1)
               {
                   combinationNo = UnityEngine.Random.Range(0, gm.colorCombinations.combinationList.Count);
               } 
               PlayerColorCombination playerColorCombination = new PlayerColorCombination(GameManager_EventMaster.Instance.PlayerData.LevelReached, combinationNo);
               string json = JsonUtility.ToJson(playerColorCombination);
               User.SetData(PlayerCombin, json);
           }
           
        }
        
            return combinationNo ;
        
    }
 
 
     private void Update()
     {
         if (canProduce)
         {
             // timeBetween starts at 0, so the first echo appears on the first moving frame. With
             // startTimeBetween 0.1 at 60 fps the countdown takes about six frames, giving an echo
             // roughly every seventh frame. The timer is not reset when movement stops, so it
             // resumes from its remaining value.
             if (timeBetween <= 0)
             {
                 // Returns null when no echo is free; the result is ignored, so that interval
                 // simply produces no echo.
                 GameManager_EventMaster.Instance.Pool.InstantiateObject(ObjectPool.ObjectType.PlayerEcho, playerTransform.position
                     , pathTransform);
                 timeBetween = startTimeBetween;
             }
             else
             {
                 timeBetween -= Time.deltaTime;
             }
         }
     }
     
     /// <summary>
     /// Only the latest movement state counts; each event overwrites canProduce.
     /// </summary>
     void On_Event_PlayerMovement(bool isMoving)
     {
         if (isMoving)
         {
             canProduce = true;
         }
         else
         {
             canProduce = false;
         }
     }
 
     private void OnEnable()
     {
         // Paired with OnDisable so a disabled controller stops reacting to movement events.
         GameManager_EventMaster.Event_PlayerMovement += On_Event_PlayerMovement;
     }
 
     private void OnDisable()
     {
         GameManager_EventMaster.Event_PlayerMovement -= On_Event_PlayerMovement;
     }
     
     
     /// <summary>
     /// Saved with JsonUtility, whose JSON keys are the field names; renaming a field makes old
     /// saved data read back as 0 for it.
     /// </summary>
     public struct PlayerColorCombination
     {
         public int level;
         public int combinNo;
 
         public PlayerColorCombination(int level, int combinNo)
         {
             this.level = level;
             this.combinNo = combinNo;
         }
     }
}
