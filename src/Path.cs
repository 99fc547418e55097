/*
 * Component carrying a per-path appear rate and level number.
 */
using UnityEngine;
 
public class Path : MonoBehaviour
{
    public float AppearRate;
    public int Level;
}
