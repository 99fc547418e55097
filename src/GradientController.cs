/*
 * Scrolls a background built from three gradient sprites downward while the player moves. Each
 * time the scroll covers one panel height of 12.8 units, the lowest panel is moved to the top with
 * a new sprite. gradientsInOrder holds the panels bottom to top: Start fills it, and Update
 * rotates it. Sprites are chained, so each new sprite's name starts with the part after the last
 * underscore of the previous sprite's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GradientController : MonoBehaviour {
    public float ParallaxSpeed;
    public List<Sprite> allGradients;

    public GameObject Gradient_1;
    SpriteRenderer SpriteGradient1;
    public GameObject Gradient_2;
    SpriteRenderer SpriteGradient2;
    public GameObject Gradient_3;
    SpriteRenderer SpriteGradient3;

    string lastSpriteName;
    private Transform _transform;
    private bool _isPlayerMoving;
    private int loop;
    private List<Gradient> gradientsInOrder;

    void Awake () {

    }
    // Use this for initialization
    void Start () {
        loop = 0;
        _transform = transform;
        gradientsInOrder = new List<Gradient> ();
        SetFirstGradients ();
    }

    // Update is called once per frame
    void Update () {
        if (_isPlayerMoving) {
            _transform.position += Vector3.down * ParallaxSpeed * Time.deltaTime;
            // Counts whole panel heights scrolled. For example, at y = -25.7 the count is
            // floor(25.7 / 12.8) = 2; with loop at 1, one panel is recycled and loop becomes 2. At
            // most one panel moves per frame, so a faster scroll catches up over later frames.
            if (Mathf.FloorToInt (Mathf.Abs (_transform.position.y) / 12.8f) > loop) {
                loop++; //scrollloopCount
                Gradient gr1 = gradientsInOrder[0];
                // Read before the removal, while index 2 is still the top panel.
                float lastGrY = gradientsInOrder[2].Tr.localPosition.y;
                gradientsInOrder.Remove (gr1);
                gr1.Sr.sprite = GetNextSprite ();
                gr1.Tr.localPosition = new Vector3 (0, lastGrY + 12.8f, 0);
                gradientsInOrder.Add (gr1);
            }
        }
    }
    void SetFirstGradients () {
        SpriteGradient1 = Gradient_1.GetComponentInChildren<SpriteRenderer> ();
        SpriteGradient2 = Gradient_2.GetComponentInChildren<SpriteRenderer> ();
        SpriteGradient3 = Gradient_3.GetComponentInChildren<SpriteRenderer> ();

        // Only the first sprite is picked from the whole list; every later sprite is chained
        // through GetNextSprite.
        Sprite temp = allGradients[UnityEngine.Random.Range (0, allGradients.Count)];
        lastSpriteName = temp.name;
        SpriteGradient1.sprite = temp;
        SpriteGradient2.sprite = GetNextSprite ();
        SpriteGradient3.sprite = GetNextSprite ();

        Gradient gr1 = new Gradient (Gradient_1, SpriteGradient1);
        gradientsInOrder.Add (gr1);
        gr1 = new Gradient (Gradient_2, SpriteGradient2);
        gradientsInOrder.Add (gr1);
        gr1 = new Gradient (Gradient_3, SpriteGradient3);
        gradientsInOrder.Add (gr1);
    }

    Sprite GetNextSprite () {
        // For a name "A_B" the prefix is "B". A name without an underscore gives index -1 + 1 = 0,
        // so the whole name is used. If no sprite starts with the prefix, the list is empty and
        // indexing it throws.
        string startsWith = lastSpriteName.Substring (lastSpriteName.LastIndexOf ("_") + 1);

        List<Sprite> nextSpritesList = allGradients.Where (s => s.name.StartsWith (startsWith)).ToList ();
        Sprite temp = nextSpritesList[UnityEngine.Random.Range (0, nextSpritesList.Count)];
        lastSpriteName = temp.name;
        return temp;
    }

    void OnEvent_PlayerMovement (bool ismoving) {
        _isPlayerMoving = ismoving;
    }

    #region RegisterAndUnregister

    private void OnEnable () {
        GameManager_EventMaster.Event_PlayerMovement += OnEvent_PlayerMovement;
    }
    private void OnDisable () {
        GameManager_EventMaster.Event_PlayerMovement -= OnEvent_PlayerMovement;
    }
    #endregion

    /// <summary>
    /// Shadows UnityEngine.Gradient inside this class. Copies of this struct share the same
    /// renderer and transform references, so changes made through a copied value still reach the
    /// scene objects.
    /// </summary>
    public struct Gradient {
        public GameObject Go;
        public SpriteRenderer Sr;
        public Transform Tr;

        public Gradient (GameObject go, SpriteRenderer sr) {
            this.Go = go;
            this.Sr = sr;
            this.Tr = go.transform;
        }

    }
}
