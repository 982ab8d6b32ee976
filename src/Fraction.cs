/*
 * Asset that pairs a name with a list of Province lands and can be created from the Assets menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Fraction", menuName = "ScriptableObjects/Fraction", order = 1)]
public class Fraction : ScriptableObject
{
    public string Name;
    public List<Province> Lands;
}
