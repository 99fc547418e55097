using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// this class implement the event master pattern for the main game loop
/// </summary>
public class GameManager_EventMaster : MonoBehaviour {
  #region EVENTS
  public delegate void PlayerMovement(bool isMoving);
  public static event PlayerMovement Event_PlayerMovement;

  public delegate void LevelUp(int newLevel);
  public static event LevelUp Event_LevelUp;

  public delegate void GameEnded();
  public static event GameEnded Event_GameEnded;

  public delegate void ObjectDespawned(GameObject obj, ObjectPool.ObjectType type);
  public static event ObjectDespawned Event_ObjectDespawn;

  public delegate void PathSpeedChange(float speed);
  public static event PathSpeedChange Event_PathSpeedChanged;

  public delegate void PlayerScoreChanged(int score);
  public static event PlayerScoreChanged Event_PlayerScoreChanged;

  public delegate void ContinueGame();
  public static event ContinueGame Event_ContinueGame;

  public delegate void AwakeRewarded();
  public static event AwakeRewarded Event_AwakeRewared;
  #endregion

  #region VARIABLES
  public PlayerData PlayerData;
  public Levels levels;
  public ColorCombinations colorCombinations;

  
  /// <summary>
  /// color selected by the player
  /// </summary>
  public Combination selectedCombination;

  public bool CanPlayerMove;
  public int Score;

  #region INITIAL_PARAMETERS
  /// <summary>
  /// the number of paths at the start of the game
  /// </summary>
  public int StartPathCount = 6;
  #endregion

  public ObjectPool Pool;

  private bool isGameEnded;

  /// <summary>
  /// The first instance becomes the shared Instance and any later one destroys its own GameObject.
  /// Its Awake still goes on to look up the pool and load the saved level before the destroy takes
  /// effect.
  /// </summary>
  private void Awake() {
    if (Instance == null) {
      Instance = this;
    } else {
      if (Instance != this) {
        Destroy(gameObject);
      }
    }

    Pool = FindObjectOfType<ObjectPool>();

    PlayerData.LevelReached = User.GetLevel();
  }

  private void Start() {
    this.CanPlayerMove = true;
  }
  #endregion

  #region EVENT CALLS
  public static GameManager_EventMaster Instance;

  /// <summary>
  /// call the event when the score change
  /// </summary>
  public void CallPlayerScoreChanged(int newScore) {
    if (!this.CanPlayerMove) {
      return;
    }
    // Stored score is the raw value times the level reached, so 40 points at level 3 is stored and
    // sent as 120. While CanPlayerMove is false, score changes are dropped.
    this.Score = newScore * this.PlayerData.LevelReached;
    if (Event_PlayerScoreChanged != null) {
      Event_PlayerScoreChanged(this.Score);
    }
  }

  /// <summary>
  /// call the game over event
  /// </summary>
  public void CallGameOverEvent() {
    isGameEnded = true;
    if (Event_GameEnded != null) {
      Event_GameEnded();
    }
  }

  /// <summary>
  /// call the player movement event
  /// </summary>
  public void CallPlayerMovementEvent(bool isMoving) {
    if (Event_PlayerMovement != null) {
      Event_PlayerMovement(isMoving);
    }
  }

  public void CallRetryEvent() {
    // Reloading the scene rebuilds the scene, but the static events and Instance keep their values
    // across the load.
    SceneManager.LoadScene("Game");
  }

  /// <summary>
  /// call the levelup event
  /// </summary>
  public void CallLevelUpEvent() {
    // Movement is blocked before the level is raised, so score updates arriving while level-up
    // listeners run are ignored until CallContinueGameEvent sets CanPlayerMove back to true.
    CanPlayerMove = false;
    this.PlayerData.LevelReached++;
    // The new level is saved right away, so leaving after a level-up still resumes at that level
    // on the next Awake.
    User.SetLevel(this.PlayerData.LevelReached);
    if (Event_LevelUp != null) {
      Event_LevelUp(this.PlayerData.LevelReached);
    }
  }

  /// <summary>
  /// call the path speed changed event
  /// </summary>
  public void CallPathSpeedChangedEvent(float speed) {
    if (Event_PathSpeedChanged != null) {
      Event_PathSpeedChanged(speed);
    }
  }

  /// <summary>
  /// call the despawning event
  /// </summary>
  public void CallDespawnObject(GameObject obj, ObjectPool.ObjectType type) {
    if (Event_ObjectDespawn != null) {
      Event_ObjectDespawn(obj, type);
    }
  }

  /// <summary>
  /// call the continue game event
  /// </summary>
  public void CallContinueGameEvent() {
    if(Event_ContinueGame != null) {
      Event_ContinueGame();
    }
    // Listeners run while movement is still blocked, and the player may move only after they all
    // return.
    CanPlayerMove = true;
  }

  public void CallRewardedIsNecessary() {
    if(Event_AwakeRewared != null) {
      Event_AwakeRewared();
    }
  }

  #endregion
}
