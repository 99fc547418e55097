/*
 * Scrolls the level's track downward while the player holds on, and adds pooled pieces 12.8 units
 * apart from numbered patterns until the level's piece budget runs out. Start sizes the level from
 * LevelReached and lays the start piece, the first pieces and the end piece. Update then moves the
 * container, feeds the progress slider, raises score events and adds a piece as each further
 * segment passes. On game end it decides whether to offer a continue, and on continue it pulls the
 * track back to a segment boundary.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathController : MonoBehaviour
{
    public float PathSpeed;
    public float PathMaxSpeed;

    public int FirstPathCount = 3;

    private float positionWherePlayerFailed;

    public GameObject PathStartPrefab;

    public GameObject PathEndPrefab;

    private bool isPlayerMoving;

    private Transform _transform;

    [SerializeField] private List<GameObject> paths;

    private int pathsPassed;
    private float score;
    private int scoreWhole;

    private int Level;

    private int pathCountForThisLevel;

    private int pathCountToSelectFrom = 0;

    /// <summary>
    /// Pattern numbers now spawned; new picks are redrawn until unused, and the despawn handler
    /// frees numbers again.
    /// </summary>
    private List<int> ListRandomizedPaths;
    private float FinalYposition;

    private void Start()
    {
        _transform = transform;
        pathsPassed = 0;

        Level = GameManager_EventMaster.Instance.PlayerData.LevelReached;

        InitPathLogic();

        CreateFirstPaths();
        ChangePathSpeed();

        AdController.Instance.RequestRewardedAd();
    }

    void InitPathLogic()
    {
        LevelBasedPathCountLogic();

        ListRandomizedPaths = new List<int>();

        // Level 1 draws from patterns 1 to 20, and the range grows by one per level up to two less
        // than the pool's path count.
        pathCountToSelectFrom = Level + 19;
        if (pathCountToSelectFrom > (GameManager_EventMaster.Instance.Pool.PathCount() - 2))
            pathCountToSelectFrom = GameManager_EventMaster.Instance.Pool.PathCount() - 2;
    }

    /// <summary>
    /// Pieces per level: 5, 7 and 9 for levels 1 to 3, then Level + 4 up to 50 at level 46, and 50
    /// through level 100. Above 100, integer division adds 10 for each full 50 levels, e.g. 149
    /// gives 50 and 150 gives 60, capped at 100 from level 350.
    /// </summary>
    void LevelBasedPathCountLogic()
    {
        if (Level == 1)
        {
            pathCountForThisLevel = 5;
        }
        else if (Level == 2)
        {
            pathCountForThisLevel = 7;
        }
        else if (Level == 3)
        {
            pathCountForThisLevel = 9;
        }
        else if (Level <= 46)
        {
            pathCountForThisLevel = Level + 4;
        }
        else if (Level <= 100)
        {
            pathCountForThisLevel = 50;
        }
        else
        {
            int difficulty = 50;
            int level = Mathf.CeilToInt((Level - 100) / 50) * 10;
            pathCountForThisLevel = difficulty + level;

            if (pathCountForThisLevel > 100)
            {
                pathCountForThisLevel = 100;
            }
        }
    }

    void Update()
    {
        if (!isPlayerMoving) return;


        if (Mathf.Abs(_transform.position.y) >= FinalYposition) return;

        _transform.position += Vector3.down * Time.deltaTime * PathSpeed;
        MenuManager.Instance.UpdateSlider(Mathf.Abs(_transform.position.y), FinalYposition);

        // Score is half the distance moved, e.g. speed 10 over 0.02 s adds 0.1. scoreWhole rises
        // by at most one per frame, so a larger jump is reported over the following frames.
        score += (Time.deltaTime * PathSpeed / 2);
        if (Mathf.FloorToInt(score) > scoreWhole)
        {
            scoreWhole++;
            GameManager_EventMaster.Instance.CallPlayerScoreChanged(scoreWhole);
        }

        // The first scrolling frame already matches pathsPassed 0, so a piece is added at once;
        // after that, one is added per further 12.8 units.
        if (Mathf.FloorToInt(_transform.position.y / -12.8f) == pathsPassed)
        {
            pathsPassed++;

            CreatePath();
            ChangePathSpeed();
        }
    }

    private void OnEvent_ObjectDespawned(GameObject obj, ObjectPool.ObjectType type)
    {
        if (type == ObjectPool.ObjectType.Path)
        {
            paths.Remove(obj);
            if (!obj.name.Contains("Start") && !obj.name.Contains("End"))
            {
                // The number after the first underscore is freed, e.g. Path_7 frees 7.
                int no = System.Convert.ToInt32(obj.name.Substring(obj.name.IndexOf('_') + 1));
                ListRandomizedPaths.Remove(no);
            }
        }
    }


    private void OnEvent_PlayerMovement(bool ismoving)
    {
        isPlayerMoving = ismoving;
    }

    public void ChangePathSpeed()
    {
        GameManager_EventMaster.Instance.CallPathSpeedChangedEvent(PathSpeed);
    }

    void CreatePath()
    {
        if (pathCountForThisLevel <= 0) return; // End GameObject is exist now

        // The new piece goes 12.8 above the latest piece in the list; the start and end pieces are
        // not added to it here.
        float lastPathPosition = paths[paths.Count - 1].transform.position.y;

        int patternNo = Random.Range(1, pathCountToSelectFrom + 1);

        while (ListRandomizedPaths.Contains(patternNo))
        {
            patternNo = Random.Range(1, pathCountToSelectFrom + 1);
        }

        ListRandomizedPaths.Add(patternNo);

        var pathToAdd = GameManager_EventMaster.Instance.Pool.InstantiatePathWithName("Path_" + patternNo,
            Vector3.up * (lastPathPosition + 12.8f),
            _transform);

        paths.Add(pathToAdd);

        pathCountForThisLevel--;
    }

    void CreateFirstPaths()
    {
        GameManager_EventMaster.Instance.Pool.InstantiatePathWithName("Path_Start", Vector3.zero, _transform);

        for (int i = 0; i < FirstPathCount; i++)
        {
            int patternNo = Random.Range(1, pathCountToSelectFrom + 1);

            while (ListRandomizedPaths.Contains(patternNo))
            {
                patternNo = Random.Range(1, pathCountToSelectFrom + 1);
            }

            ListRandomizedPaths.Add(patternNo);

            var pathToAdd = GameManager_EventMaster.Instance.Pool.InstantiatePathWithName("Path_" + patternNo,
                Vector3.up * ((i + 1) * 12.8f),
                _transform);

            paths.Add(pathToAdd);
        }

        // The end piece sits one segment past the last numbered piece, e.g. 5 pieces on level 1
        // put it at 76.8. That leaves 5 − 3 = 2 pieces for CreatePath.
        FinalYposition = (pathCountForThisLevel + 1) * 12.8f;
        GameManager_EventMaster.Instance.Pool.InstantiatePathWithName("Path_End", Vector3.up * FinalYposition,
            _transform);

        pathCountForThisLevel -= FirstPathCount;
    }

    /// <summary>
    /// A continue is offered only past a share of the track: a third up to level 3, a quarter up to
    /// level 10 and a fifth beyond, e.g. past 25.6 of 76.8 on level 1.
    /// </summary>
    private void OnEvent_GameEnded()
    {
        positionWherePlayerFailed = Mathf.Abs(_transform.position.y);
        if (Level <= 3)
        {
            if (FinalYposition / 3 < Mathf.Abs(_transform.position.y))
            {
                GameManager_EventMaster.Instance.CallRewardedIsNecessary();
            }
        }
        else if (Level <= 10)
        {
            if (FinalYposition / 4 < Mathf.Abs(_transform.position.y))
            {
                GameManager_EventMaster.Instance.CallRewardedIsNecessary();
            }
        }
        else
        {
            if (FinalYposition / 5 < Mathf.Abs(_transform.position.y))
            {
                GameManager_EventMaster.Instance.CallRewardedIsNecessary();
            }
        }
    }

    private void OnEvent_ContinueGame()
    {
        // Rounds the failure depth up to whole segments and stops 6.4 short of that boundary, e.g.
        // failing at 30 gives 3 segments and a position of −38.4 + 6.4 = −32.
        int lastPosition = Mathf.CeilToInt(positionWherePlayerFailed / 12.8f);
        _transform.position = Vector3.up * (-lastPosition * 12.8f + 6.4f);
    }


    private void OnEnable()
    {
        GameManager_EventMaster.Event_PlayerMovement += OnEvent_PlayerMovement;
        GameManager_EventMaster.Event_GameEnded += OnEvent_GameEnded;
        GameManager_EventMaster.Event_ObjectDespawn += OnEvent_ObjectDespawned;
        GameManager_EventMaster.Event_ContinueGame += OnEvent_ContinueGame;
    }

    private void OnDisable()
    {
        GameManager_EventMaster.Event_PlayerMovement -= OnEvent_PlayerMovement;
        GameManager_EventMaster.Event_GameEnded -= OnEvent_GameEnded;
        GameManager_EventMaster.Event_ObjectDespawn -= OnEvent_ObjectDespawned;
        GameManager_EventMaster.Event_ContinueGame -= OnEvent_ContinueGame;
    }
}
