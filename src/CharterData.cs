/*
 * ScriptableObject asset for one character: name fields, body and emotion sprite lists, and weight
 * values. GetEmotion indexes Emotion by position.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LostCharter", menuName = "ScriptableObjects/Charter", order = 1)]
public class CharterData : ScriptableObject
{
    public string SysName;
    public string Name;
    public List<Sprite> Body;
    public List<Sprite> Emotion;
    public int Weight;
    public int WeightLevel;
    public List<int> WeightList;
}
