using UnityEngine;
 
/// <summary>
/// Returns this object to the pool once the main camera is more than 20 units above it.
/// </summary>
public class DeSpawnObject : MonoBehaviour
{
    public ObjectPool.ObjectType Type;
    
    private ObjectPool pool;
    private Transform _transform;
    private GameObject _gameObject;
    private Transform _camera;
    
    // Start is called before the first frame update
    void Start()
    {
        _transform = transform;
        _gameObject = gameObject;
        _camera = Camera.main.transform;
    }
 
    // Update is called once per frame
    void Update()
    {
        // Example: camera y 35, object y 14 gives 21 > 20, so it despawns.
        if(_camera.position.y - _transform.position.y > 20 && _gameObject.activeInHierarchy)
            {
                _gameObject.SetActive(false);
                GameManager_EventMaster.Instance.CallDespawnObject(_gameObject, Type);
            }
    }
}
