using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colour combinations a level can take; PlayerEffectController picks one per level.
/// </summary>
[CreateAssetMenu(fileName = "ColorCombinations", menuName = "Color Combinations", order = 3)]
public class ColorCombinations : ScriptableObject
{
    public List<Combination> combinationList;
}

[Serializable]
public class Combination
{
    public Color playerColor;
    public Color gradientToLastColor;
}
