/*
 * Trail sprite handed out by the pool. Each time it is enabled it takes the player colour and sets
 * its tween's end colour from the game manager's selected combination, so echoes follow the scheme
 * chosen in PlayerEffectController.Start.
 */
using DG.Tweening;
using UnityEngine;
 
public class PlayerEcho : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    private GameObject go;
    private Color originColor;
    
    private bool isFirstFrame;
    
 
    public DOTweenAnimation animation;
    // Start is called before the first frame update
    private void Start()
    {
        
           
        if(!animation) 
            Debug.LogError("Please assign animation in PlayerEcho : " + gameObject.name);
        
        go = gameObject; 
        originColor = spriteRenderer.color;
        
    }


    /// <summary>
    /// Returns this echo to the pool, which deactivates it and appends it to the echo list, then
    /// resets its colour to the player colour.
    /// </summary>
    public void ReadyToDisable()
    {
        GameManager_EventMaster.Instance.Pool.DestroyObject(go, ObjectPool.ObjectType.PlayerEcho);
        spriteRenderer.color = GameManager_EventMaster.Instance.selectedCombination.playerColor;

    }

    private void OnEnable()
    {
        animation.endValueColor = GameManager_EventMaster.Instance.selectedCombination.gradientToLastColor;
        spriteRenderer.color = GameManager_EventMaster.Instance.selectedCombination.playerColor;
    }
}
