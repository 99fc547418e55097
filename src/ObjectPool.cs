/*
 * Keeps ready-made inactive GameObjects in per-type lists and hands them out instead of creating
 * or destroying them at runtime. InstantiateObject takes one out of its list, places it,
 * optionally reparents it and activates it; DestroyObject deactivates it, reparents it under the
 * pool's own transform and appends it back to its list. Path, parallax pattern and parallax
 * gradient picks are random, echoes are taken from the front of their list, and the player
 * destruction parts are a single object that is never removed from anything. DestroyObject also
 * handles the despawn event while this component is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class ObjectPool : MonoBehaviour
{
    private GameManager_EventMaster _gameManagerEventMaster;
    public enum ObjectType
    {
        Path,
        ParallaxPattern,
        ParallaxGradient,
        PlayerDestruction,
        PlayerEcho
    }
 
    /// <summary>
    /// Set in Start; DestroyObject reparents returned objects under it, so objects returned before
    /// Start runs would get a null parent and end up at the scene root.
    /// </summary>
    private Transform poolTransform;
 
    public List<GameObject> Paths;
    public List<GameObject> ParallaxPatterns;
    public List<GameObject> ParallaxGradients;
    public List<GameObject> PlayerEchos;
    public GameObject DestroyedPartsPlayer;
    public int InstantiateCountForTheFirstLoad = 4;
 
    //Start is called before the first frame update
    void Start()
    {
        poolTransform = transform;
        
        
    }
 
    public int PathCount()
    {
        return Paths.Count;
    }

    /// <summary>
    /// Returns null when the requested list is empty, so callers must check the result; a returned
    /// object belongs to the caller until it is passed back to DestroyObject.
    /// </summary>
    public GameObject InstantiateObject(ObjectType objectType, Vector3 position, Transform parent)
    {
        GameObject go = null;
        switch (objectType)
        {
            case ObjectType.Path:

                if(Paths.Count == 0)
                    return null;
                
                
                // Random.Range with ints excludes the upper bound: with 5 paths the index is 0 to
                // 4, so it never runs past the list.
                go = Paths[UnityEngine.Random.Range(0, Paths.Count)];
                Transform pathTransform = go.transform;
                // Removing the object keeps it from being handed out again until DestroyObject
                // adds it back.
                Paths.Remove(go);
                
                // The position is set before reparenting; SetParent keeps world position by
                // default, so the object stays where it was placed under the new parent.
                pathTransform.position = position;
                // Unity's bool check is false for a null or destroyed Transform; in that case the
                // object keeps its current parent, normally the pool transform.
                if (parent)
                {
                    pathTransform.SetParent(parent);
                }

                go.SetActive(true);
                break;
            
            case ObjectType.ParallaxPattern:
                
                if(ParallaxPatterns.Count == 0)
                    return null;
                
                 go = ParallaxPatterns[UnityEngine.Random.Range(0, ParallaxPatterns.Count)];
                Transform patternTransform = go.transform;
                ParallaxPatterns.Remove(go);

                patternTransform.position = position;
                if (parent)
                {
                    patternTransform.SetParent(parent);
                }
                go.SetActive(true);
                break;
            
            case ObjectType.ParallaxGradient:
                
                if(ParallaxGradients.Count == 0)
                    return null;
                
                 go = ParallaxGradients[UnityEngine.Random.Range(0, ParallaxGradients.Count)];
                 Transform gradientTransform = go.transform;
                ParallaxGradients.Remove(go);
                
                gradientTransform.position = position;
                if (parent)
                {
                    gradientTransform.SetParent(parent);
                }
                go.SetActive(true);
                
                break;
            
            case ObjectType.PlayerDestruction:

                // The single destruction object is not taken out of any list, so every call moves
                // and returns that same object.
                go = DestroyedPartsPlayer;
                Transform destroyedPlayer = go.transform;

                destroyedPlayer.position = position;
                
                if (parent)
                {
                    destroyedPlayer.SetParent(parent);
                }
                go.SetActive(true);
                
                break;
            
            case ObjectType.PlayerEcho:
                
                // Unlike the other cases there is no early return; with an empty list go stays
                // null, giving the same null result.
                if(PlayerEchos.Count  > 0)
                {
                    // Taking from the front while DestroyObject appends to the end makes echoes
                    // cycle oldest-returned first.
                    go = PlayerEchos[0];
                    Transform playerEchoTransform = go.transform;
                    PlayerEchos.RemoveAt(0);
                
                    playerEchoTransform.position = position;
                    if (parent)
                    {
                        playerEchoTransform.SetParent(parent);
                    }
                    go.SetActive(true);
                }
         
                break;
        }

        return go;
    }

    /// <summary>
    /// Hands out the path whose name matches exactly (case-sensitive) rather than a random one. The
    /// name must belong to a path currently in the pool, because Find yields null for no match and
    /// the next line uses the result.
    /// </summary>
    public GameObject InstantiatePathWithName(string objectName, Vector3 position, Transform parent)
    {
        if(Paths.Count == 0)
            return null;

        GameObject go = Paths.Find(p => p.name.Equals(objectName));
        Transform pathTransform = go.transform;
        Paths.Remove(go);
        
        pathTransform.position = position;
        if (parent)
        {
            pathTransform.SetParent(parent);
        }

        go.SetActive(true);

        return go;
    }
 
    /// <summary>
    /// Add does not check for duplicates, so each object should be returned only once per hand-out
    /// or it will appear twice in its list.
    /// </summary>
    public void DestroyObject(GameObject go, ObjectType objectType)
    {
        switch (objectType)
        {
            case ObjectType.Path:
 
                go.SetActive(false);
                go.transform.SetParent(poolTransform);
                Paths.Add(go);
 
                break;
            
            case ObjectType.ParallaxPattern:
                
                go.SetActive(false);
                go.transform.SetParent(poolTransform);
                ParallaxPatterns.Add(go);
                
                break;
            
            case ObjectType.ParallaxGradient:
                
                go.SetActive(false);
                go.transform.SetParent(poolTransform);
                ParallaxGradients.Add(go);
                
                break;
            
            // The destruction object is only deactivated, not reparented or listed, since it is
            // reused directly by InstantiateObject.
            case ObjectType.PlayerDestruction:
                
                go.SetActive(false);
             
                break;

            case ObjectType.PlayerEcho:
                
                go.SetActive(false);
                go.transform.SetParent(poolTransform);
                PlayerEchos.Add(go);

                break;
            
            default:
                // Reached only for values outside the enum, such as an integer cast to ObjectType.
                throw new ArgumentOutOfRangeException(nameof(objectType), objectType, null);
        }
    }
    
    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled or destroyed pool from
        // receiving despawn events.
        GameManager_EventMaster.Event_ObjectDespawn += DestroyObject;
    }

    private void OnDisable()
    {
        GameManager_EventMaster.Event_ObjectDespawn -= DestroyObject;
    }
}
