/*
 * Holds Inspector-assigned references: buttons, text fields, an input field, windows, storage
 * transforms, prefab templates, a scrollbar and a colour list. It declares no methods and only
 * stores these references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneManagerUi : MonoBehaviour {
    public Button Link;
    public Text LinkText;
    public Button ExitButton;
    public Button CloneButton;

    public Button ReturnButton;

    public Button DelLink;
    public Button BackLink;

    public Button AddActionButton;
    public Button DelButton;

    public Button SaveButton;

    public Button DelTagFilterButton;
    public Button AddSceneButton;

    public Button SwitchTagButton;
    public Button SwitchTagFilterButton;
    public Transform SwitchTagWindow;
    public Transform SwitchTagFilterWindow;

    public Text TagText;
    public Text TagFilterText;

    public InputField NameText;

    public Transform SceneWindow;

    public Transform ActionWindow;

    public Transform LinkWindow;

    public GameObject ActionDeliteWindow;
    public GameObject LinkMessage;
    public GameObject WarningSave;

    /// <summary>
    /// Declared as Transforms, so objects can be placed under them with SetParent.
    /// </summary>
    public Transform ButtonStorage;
    public Transform ActionStorage;
    public Transform LogicButtonStorage;
    public Transform BinStorage;
    public List<Color> OpenColor;

    /// <summary>
    /// GameObject templates; Instantiate on a GameObject returns a new GameObject.
    /// </summary>
    public GameObject ButtonOrig2;
    public GameObject ButtonOrig3;
    public GameObject ButtonOrig;
    public GameObject ActionOrig;
    public GameObject IconOrig;
    public GameObject LogicButtonOrig;
    /// <summary>
    /// A Unity Scrollbar, whose value runs from 0 to 1.
    /// </summary>
    public Scrollbar ActionSlider;

    public GameObject BgWindowMain;
    public Transform BgWindow;
    public Transform BgTimeWindow;
    public Transform BgWeatherWindow;

    public GameObject EmotionListMain;
    public GameObject RoleListMain;
    public Transform EmotionList;
    public Transform RoleList;

    public GameObject LogicWindow;
    public Transform LogicButtons;
    public Transform LogicButtonsList;
}
