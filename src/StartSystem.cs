/*
 * Boot component: on Start it caps the frame rate at 60 and passes the Inspector character and
 * background lists to GameData. It then runs GameData.Start in editor mode and loads the
 * StoryManager scene in place of the current one.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartSystem : MonoBehaviour
{
    public List<CharterData> ChartersList;
    public List<FractionList> Fractions;
    public List<BgCase> Bgs;

    private void Start()
    {
        Application.targetFrameRate = 60;
        GameData.ConnectCharters(ChartersList);
        GameData.ConnectBg(Bgs);
        GameData.Start(true);
        SceneManager.LoadScene("StoryManager", LoadSceneMode.Single);
    }

    void Update()
    {
    }
}

[System.Serializable]
public class FractionList
{
    public string Name;
    public List<Fraction> Fractions;
}
