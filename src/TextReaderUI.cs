/*
 * Inspector references for TextReader: log window, line template, choice area, button template,
 * button pool and exit button.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextReaderUI : MonoBehaviour {
    public Transform TextWindow;
    public Transform ButtonWindow;
    public Text NameScene;
    public GameObject TextOrig;
    public GameObject ButtonOrig;
    public Button Exit;
    public Transform ButtonStorage;
}
