/*
 * Holds public references to the text, input, button and object controls of one action-case panel,
 * with no logic of its own; Unity exposes these fields in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionCaseUi : MonoBehaviour
{
    public Text LinkText;
    public Button LinkButton;
    public Button DelLinkButton;
    public Button UpButton;
    public Button DownButton;
    public Button DelButton;
    public InputField Texts;
    // input
    public InputField MeTexts;

    public Text Num;
    public Transform Actions;
    //button
    public Button AddButton;
    public Button TpButton;
    public Button BackButton;
    /// <summary>
    /// These two are typed as plain GameObjects, not Buttons.
    /// </summary>
    public GameObject SetEmotion;
    public GameObject SetRole;
    public Button SetBg;
    public Button BgClear;
}
