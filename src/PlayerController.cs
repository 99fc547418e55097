/*
 * Lets the player drag a piece along the track with one finger, and ends the run when the piece
 * leaves the path layer, sits over the obstacle layer, or touches an obstacle while not held. A
 * drag must start on the player collider; each drag position is raycast before the piece moves
 * there. GameOver hides the piece, counts failures for interstitial ads, spawns pooled debris for
 * five seconds and raises the game-over event. The continue event brings the piece back at the
 * origin.
 */
using System.Collections.Generic;
using Lean.Touch;
using MEC;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private GameManager_EventMaster _gameManagerEventMaster;

    public LayerMask LayerMaskPlayer;

    public LayerMask LayerMaskPath;

    public LayerMask LayerMaskObstacle;

    public TrailRenderer TrailRenderer;

    public GameObject DestroyedParts;

    public GameObject PlayerCrashFX;

    public GameObject[] PlayerHoldEffects;

    public CircleCollider2D PlayerCollider;

    public SpriteRenderer SpriteRenderer;


    private LeanFinger finger;

    private Transform _transform;

    private RaycastHit2D rayHitPath;

    private RaycastHit2D rayHitObstacle;

    private bool isMoving;

    /// <summary>
    /// Guards GameOver and trigger handling until a continue re-enables the piece.
    /// </summary>
    private bool isPlayerDisabled;

    private void Start()
    {
        _transform = transform;
        _gameManagerEventMaster = GameManager_EventMaster.Instance;

        // With four or more stored failures, an interstitial is requested for GameOver to show.
        if (User.GetUserFailureCount() >= 4)
        {
            AdController.Instance.RequestInterstitial();
        }
    }

    void Update()
    {
        // With no finger down, the piece must still sit over the path and clear of obstacles. Each
        // ray is cast along +z for up to 20 units.
        if (finger == null)
        {
            Vector3 playerPos = _transform.position;

            rayHitPath = Physics2D.Raycast(playerPos, Vector3.forward, 20, LayerMaskPath);
            rayHitObstacle = Physics2D.Raycast(playerPos, Vector3.forward, 20, LayerMaskObstacle);

            if (rayHitPath.collider == null || rayHitObstacle.collider != null)
            {
                GameOver();
            }
        }
    }

    void OnFingerSet(LeanFinger fng)
    {
        // Only the finger that grabbed the piece can drag it, and only while CanPlayerMove holds.
        if (fng != finger || !(GameManager_EventMaster.Instance.CanPlayerMove)) return;

        // A point off the path or over an obstacle ends the run instead of moving the piece there.
        var worldPosition = fng.GetWorldPosition(10f);

        rayHitPath = Physics2D.Raycast(worldPosition, Vector3.forward, 20, LayerMaskPath);
        rayHitObstacle = Physics2D.Raycast(worldPosition, Vector3.forward, 20, LayerMaskObstacle);

        if (rayHitPath.collider == null || rayHitObstacle.collider != null)
        {
            GameOver();
        }
        else
        {
            _transform.position = new Vector3(worldPosition.x, worldPosition.y);
        }
    }

    void OnFingerDown(LeanFinger obj)
    {
        if (isMoving) return;
        if (!GameManager_EventMaster.Instance.CanPlayerMove) return;

        var rayHitPlayer = Physics2D.Raycast(obj.GetWorldPosition(10f), Vector3.forward, 20.0f,
            LayerMaskPlayer);

        if (rayHitPlayer.collider == null) return;

        if (finger == null)
        {
            finger = obj;
        }

        isMoving = true;

        MenuManager.Instance.OpenInGameMenu();
        _gameManagerEventMaster.CallPlayerMovementEvent(true);
    }

    private void OnFingerUp(LeanFinger obj)
    {
        // Lifting any other finger is ignored.
        if (finger != obj) return;

        finger = null;
        isMoving = false;
        _gameManagerEventMaster.CallPlayerMovementEvent(false);
    }

    void GameOver()
    {
        if (isPlayerDisabled) return;

        // Disabling first makes later calls from Update, OnFingerSet or the trigger return early,
        // so a failure is counted only once.
        EnableDisablePlayer(true);

        Debug.Log("YANDIN");
        
        User.AddData(1, "UserFailureCount");

        // Example: with 4 stored failures, this one brings the count to 5, shows the interstitial
        // and resets the count.
        if (User.GetUserFailureCount() >= 5)
        {
            Debug.Log("Ad started");

            AdController.Instance.ShowInterstitial();

            User.ResetUserFailureCount();
        }


        AudioManager.Instance.PlayFailure();
        PlayerCrashFX.transform.position = _transform.position;
        PlayerCrashFX.SetActive(true);


        // Debris is taken from the pool and returned after 5 seconds; the field keeps only the
        // latest instance.
        DestroyedParts = _gameManagerEventMaster.Pool.InstantiateObject(
            ObjectPool.ObjectType.PlayerDestruction,
            new Vector3(_transform.position.x, _transform.position.y), null);
        Timing.RunCoroutine(_DisappearDestroyedParts());
        isMoving = false;
        _gameManagerEventMaster.CallPlayerMovementEvent(false);
        _gameManagerEventMaster.CallGameOverEvent();
    }

    void EnableDisablePlayer(bool isDisable)
    {
        SpriteRenderer.enabled = !isDisable;
        PlayerCollider.enabled = !isDisable;

        foreach (GameObject effect in PlayerHoldEffects)
        {
            effect.SetActive(!isDisable);
        }

        isPlayerDisabled = isDisable;
    }

    void LevelUp()
    {
        AudioManager.Instance.PlaySuccess();
        GameManager_EventMaster.Instance.CallLevelUpEvent();
    }

    IEnumerator<float> _DisappearDestroyedParts()
    {
        yield return Timing.WaitForSeconds(5);

        _gameManagerEventMaster.Pool.DestroyObject(DestroyedParts, ObjectPool.ObjectType.PlayerDestruction);
    }

    private void OnEvent_ContinueGame()
    {
        _transform.position = Vector3.zero;
        // Clears isPlayerDisabled, so failures count again while PathController moves the track
        // back.
        EnableDisablePlayer(false);
    }

    private void OnEnable()
    {
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnFingerSet += OnFingerSet;
        GameManager_EventMaster.Event_ContinueGame += OnEvent_ContinueGame;
    }

    private void OnDisable()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerSet -= OnFingerSet;
        GameManager_EventMaster.Event_ContinueGame -= OnEvent_ContinueGame;
    }


    void OnTriggerEnter2D(Collider2D other)
    {
        if (isPlayerDisabled) return;

        // While the piece is held, the raycasts in OnFingerSet check for obstacles, so here only a
        // resting piece fails on contact.
        if (isMoving == false && other.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
        {
            Debug.Log("Touched layer obstacle");
            GameOver();
        }

        // Reaching the LevelEnd layer levels up whether or not the piece is held.
        if (other.gameObject.layer == LayerMask.NameToLayer("LevelEnd"))
        {
            Debug.Log("Level UP event is called");
            LevelUp();
        }
    }
}
