/*
 * ScriptableObject asset for one background; each Time key selects the BgCaseData at the same
 * index in Sprites.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Bg", menuName = "ScriptableObjects/Bg", order = 1)]
public class BgCase : ScriptableObject
{
    public string SysName;
    public List<string> Time;
    public List<BgCaseData> Sprites;
}

[System.Serializable]
public class BgCaseData
{
    public List<Sprite> Sprites;
    public List<int> Time;
}
