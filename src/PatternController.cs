/*
 * Scrolls a repeating background of three tiles that all show one sprite while the player moves,
 * and moves the front tile above the others each time the container travels another 12.8 units.
 * Start chooses the sprite once through GetPatternNo. The choice is stored in user data as JSON,
 * so it stays the same across runs of the same level and changes when the level changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatternController : MonoBehaviour
{
    public float PatternSpeed;

    public List<Sprite> allPatterns;

    public GameObject Pattern_1;
    private SpriteRenderer SpritePattern1;

    public GameObject Pattern_2;
    private SpriteRenderer SpritePattern2;

    public GameObject Pattern_3;
    private SpriteRenderer SpritePattern3;

    private Sprite randomSprite;

    private string lastSpriteName;

    private Transform _transform;

    private bool _isPlayerMoving;

    /// <summary>
    /// Number of 12.8-unit steps already handled; the travelled distance is compared with it to
    /// decide when to recycle a tile.
    /// </summary>
    private int loop;

    private const string UserLevelPattern = "LevelPattern";

    public struct Pattern
    {
        public Transform Tr;


        public Pattern(GameObject go)
        {
            Tr = go.transform;
        }
    }

    /// <summary>
    /// Stored through JsonUtility, which writes the public fields level and patternNo.
    /// </summary>
    public struct LevelPattern
    {
        public int level;
        public int patternNo;

        public LevelPattern(int level, int patternno)
        {
            this.level = level;
            this.patternNo = patternno;
        }
    }

    private List<Pattern> patternsInOrder;

    private void Start()
    {
        loop = 0;

        _transform = transform;
        patternsInOrder = new List<Pattern>();

        randomSprite = allPatterns[GetPatternNo()];

        SetFirstPatterns();
    }

    /// <summary>
    /// Returns the same sprite index while the level stays the same, and an index different from
    /// the stored one (if there is more than one) when the level changes.
    /// </summary>
    private int GetPatternNo()
    {
        int patternNo = 0;
        var data = User.GetData<string>(UserLevelPattern);

        // A missing or empty entry means no sprite has been stored yet, so a random one is picked
        // and saved with the current level.
        if (string.IsNullOrEmpty(data))
        {
            patternNo = Random.Range(0, allPatterns.Count);
            LevelPattern levelPattern =
                new LevelPattern(GameManager_EventMaster.Instance.PlayerData.LevelReached, patternNo);
            string jsonString = JsonUtility.ToJson(levelPattern);
            User.SetData(UserLevelPattern, jsonString);
        }
        else
        {
            LevelPattern levelPattern = JsonUtility.FromJson<LevelPattern>(data);
            // Example: a stored level 4 with pattern 2 reuses 2 while LevelReached is 4; at level
            // 5 it draws again until the index differs from 2.
            if (levelPattern.level == GameManager_EventMaster.Instance.PlayerData.LevelReached)
            {
                patternNo = levelPattern.patternNo;
            }
            else
            {
                //Farkli bir level geldi
                patternNo = Random.Range(0, allPatterns.Count);
                // A single sprite is kept.
                while (patternNo == levelPattern.patternNo && allPatterns.Count > 1)
                {
                    patternNo = Random.Range(0, allPatterns.Count);
                }

                LevelPattern newLevelPattern =
                    new LevelPattern(GameManager_EventMaster.Instance.PlayerData.LevelReached, patternNo);
                string json = JsonUtility.ToJson(newLevelPattern);
                User.SetData(UserLevelPattern, json);
            }
        }

        return patternNo;
    }

    void Update()
    {
        if (!_isPlayerMoving) return;

        _transform.position += Vector3.down * PatternSpeed * Time.deltaTime;

        // At most one tile is recycled per frame, so a jump of more than 12.8 units is caught up
        // on later frames.
        if (Mathf.FloorToInt(Mathf.Abs(_transform.position.y) / 12.8f) > loop)
        {
            loop++;

            var first = patternsInOrder[0];
            // Index 2 holds the most recently placed tile; the front tile is set 12.8 above it and
            // moved to the end, so the list rotates.
            var lastY_NotFirst = patternsInOrder[2].Tr.localPosition.y;

            patternsInOrder.Remove(first);
            first.Tr.localPosition = new Vector3(0, lastY_NotFirst + 12.8f, 0);
            patternsInOrder.Add(first);
        }
    }

    void SetFirstPatterns()
    {
        SpritePattern1 = Pattern_1.GetComponentInChildren<SpriteRenderer>();
        SpritePattern2 = Pattern_2.GetComponentInChildren<SpriteRenderer>();
        SpritePattern3 = Pattern_3.GetComponentInChildren<SpriteRenderer>();

        SpritePattern1.sprite = randomSprite;
        SpritePattern2.sprite = randomSprite;
        SpritePattern3.sprite = randomSprite;

        // Update recycles the tiles in this order, starting with Pattern_1.
        Pattern patternToAdd = new Pattern(Pattern_1);
        patternsInOrder.Add(patternToAdd);

        patternToAdd = new Pattern(Pattern_2);
        patternsInOrder.Add(patternToAdd);

        patternToAdd = new Pattern(Pattern_3);
        patternsInOrder.Add(patternToAdd);
    }

    private void OnEvent_PlayerMovement(bool ismoving)
    {
        _isPlayerMoving = ismoving;
    }

    private void OnEnable()
    {
        GameManager_EventMaster.Event_PlayerMovement += OnEvent_PlayerMovement;
    }

    private void OnDisable()
    {
        GameManager_EventMaster.Event_PlayerMovement -= OnEvent_PlayerMovement;
    }
}
