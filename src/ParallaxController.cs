/*
 * Scrolls a parallax background downward while the player moves and keeps its pattern and gradient
 * tiles refilled from the object pool. Update moves this transform only while the flag set by the
 * player-movement event is true. When a pattern or gradient tile is despawned, it is dropped from
 * its list and a tile of the same kind is requested 12.8 units above the list's current last tile,
 * parented here. Event subscriptions exist only between OnEnable and OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxController : MonoBehaviour
{
    public float ParallaxSpeed;
    public ParallaxType Type;

    public enum ParallaxType
    {
        Pattern,
        Gradient
    }

    private Transform _transform;

    private bool _isPlayerMoving = false;

    [SerializeField]
    private List<GameObject> parallaxPatterns;

    [SerializeField]
    private List<GameObject> parallaxGradients;

    void Start()
        => _transform = transform;


    void Update()
    {
        if(_isPlayerMoving)
        {
            // The movement is scaled by frame time, so with ParallaxSpeed 2 a 0.016 s frame moves
            // the transform 0.032 units down.
            _transform.position += Vector3.down * ParallaxSpeed * Time.deltaTime;
        }
    }

    void OnEvent_PlayerMovement(bool ismoving)
        => _isPlayerMoving = ismoving;

    void OnEvent_ObjectDespawned(GameObject obj, ObjectPool.ObjectType type)
    {
        // Returns unless the despawned object is one of the two parallax kinds.
        if (type != ObjectPool.ObjectType.ParallaxGradient)
            if (type != ObjectPool.ObjectType.ParallaxPattern)
                return;

        if(type == ObjectPool.ObjectType.ParallaxPattern)
        {
            parallaxPatterns.Remove(obj);
            // If the list's last tile sits at y 25.6, the replacement is requested at y 38.4.
            var replacement = GameManager_EventMaster.Instance.Pool.InstantiateObject(ObjectPool.ObjectType.ParallaxPattern, Vector3.up * (parallaxPatterns[parallaxPatterns.Count - 1].transform.position.y + 12.8f), _transform);
            // Null when the pool has no free tile yet (this may run before the pool takes obj back).
            if (replacement)
                parallaxPatterns.Add(replacement);
        }
        if (type == ObjectPool.ObjectType.ParallaxGradient)
        {
            parallaxGradients.Remove(obj);
            var replacement = GameManager_EventMaster.Instance.Pool.InstantiateObject(ObjectPool.ObjectType.ParallaxGradient, Vector3.up * (parallaxGradients[parallaxGradients.Count - 1].transform.position.y + 12.8f), _transform);
            if (replacement)
                parallaxGradients.Add(replacement);
        }
    }

    void OnEnable()
    {
        GameManager_EventMaster.Event_PlayerMovement += OnEvent_PlayerMovement;
        GameManager_EventMaster.Event_ObjectDespawn += OnEvent_ObjectDespawned;
    }

    void OnDisable()
    {
        GameManager_EventMaster.Event_PlayerMovement -= OnEvent_PlayerMovement;
        GameManager_EventMaster.Event_ObjectDespawn -= OnEvent_ObjectDespawned;
    }
}
