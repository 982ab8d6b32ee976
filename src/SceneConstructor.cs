/*
 * Runs an in-game editor for a graph of scenes kept in GameData, where each scene has a name, a
 * tag, a link and actions with texts, role, emotion, background, logic entries and links of their
 * own. Start builds the popup windows and button handlers, then opens scene 0 or creates one;
 * after that, button clicks drive everything. The field linkConnection is the shared mode switch:
 * a scene click either opens that scene or, in link mode, retargets a link, and the role, emotion,
 * background and logic windows read it as the index of the action they edit. When a link target
 * changes, the matching back-link in the target scene is added, removed or renumbered and that
 * scene is saved. UI items are pooled: lists are emptied by reparenting children into storage
 * transforms and refilled from them, which is why many binding helpers clear old listeners first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;

public class SceneConstructor : MonoBehaviour
{
    /// <summary>
    /// Mode switch shared by most handlers: -2 is idle, so a scene click opens that scene; -1 means
    /// the next scene click becomes the open scene's own link; 0 or more is the index of the action
    /// whose link, background, role, emotion or logic is being edited.
    /// </summary>
    private int linkConnection = -2;
    /// <summary>
    /// Ids of the scenes listed in the scene window, as GameData returns them for the active tag
    /// filter.
    /// </summary>
    private List<int> scenes;
    /// <summary>
    /// Tag filter for the scene list; Start and the clear-filter button set it to -1.
    /// </summary>
    private int sceneTagActive = -1;
    public SceneManagerUi ui;
    /// <summary>
    /// Id of the scene being edited; oldScene is the one opened before it and is used by Return.
    /// </summary>
    private int openScene = -1;
    private int oldScene = -1;
    /// <summary>
    /// Set while OpenScene loads a scene, so a nested OpenScene call returns at once.
    /// </summary>
    private bool loadScene = false;
    /// <summary>
    /// The open scene's data; the UI edits it and SaveScene writes it back to GameData under
    /// openScene.
    /// </summary>
    private SceneCase scene;
    /// <summary>
    /// Index in the selected action's Logic list that the logic window edits, or -1 when it adds a
    /// new entry.
    /// </summary>
    private int logicId = 0;
    /// <summary>
    /// Working LogicAction shown in the logic window until SaveLogic stores it.
    /// </summary>
    private LogicAction logic;

    /// <summary>
    /// Order matters: popups and handlers are built first, CloseWindow hides them and resets link
    /// mode, and the filter is cleared before scene 0 is opened, which also fills the scene list.
    /// With no scene open yet, OpenScene skips the save check, and a missing scene 0 is created
    /// through AddScene.
    /// </summary>
    private void Start()
    {
        LoadEmotionWindow();
        LoadBgWindow();
        SetLogicUi();
        ConnectButton();
        CloseWindow();
        SwitchTagFilter(-1);
        OpenScene(0);
        if (scene == null) AddScene();
    }

    /// <summary>
    /// Wires the fixed buttons once; per-action and per-scene buttons are bound later as they are
    /// drawn. The scene-level Link, DelLink and BackLink buttons pass -1, meaning the scene's own
    /// link rather than an action's.
    /// </summary>
    private void ConnectButton()
    {
        LoadTagButton();
        // Child 2 of the shared confirm window is its cancel button; -1 makes DeliteActionUse only
        // close the window.
        ui.ActionDeliteWindow.transform.GetChild(2).gameObject.GetComponent<Button>().onClick
            .AddListener(() => DeliteActionUse(-1));
        ui.SaveButton.onClick.AddListener(() => SaveScene());
        ui.DelButton.onClick.AddListener(() => OpenWindow("DeliteScene"));
        ui.Link.onClick.AddListener(() => SetLink(-1));
        ui.DelLink.onClick.AddListener(() => ClearLink(-1));
        ui.AddActionButton.onClick.AddListener(() => AddAction());
        ui.AddSceneButton.onClick.AddListener(() => AddScene());
        // Child 1 of the save warning closes it; CloseWindow also leaves link mode.
        ui.WarningSave.transform.GetChild(1).gameObject.GetComponent<Button>().onClick
            .AddListener(() => CloseWindow());
        ui.ReturnButton.onClick.AddListener(() => Return());
        ui.ExitButton.onClick.AddListener(() => Application.Quit());
        ui.CloneButton.onClick.AddListener(() => SceneClone());
        ui.BackLink.onClick.AddListener(() => ClearLink(-1, true));
    }

    /// <summary>
    /// Goes back one step only: OpenScene sets oldScene to the scene just left, so pressing Return
    /// twice switches between two scenes.
    /// </summary>
    private void Return()
    {
        if (oldScene != -1) OpenScene(oldScene);
    }

    /// <summary>
    /// The copy is made before openScene moves. SaveScene then writes the current UI state into
    /// the clone under its own name, so the clone receives the edits, a taken name gets the save
    /// warning and the source keeps its last saved state. Return goes back to the source.
    /// </summary>
    private void SceneClone()
    {
        var source = openScene;
        openScene = GameData.AddScene(scene);
        scene = GameData.GetScene(openScene);
        ui.NameText.text = scene.Name;
        SaveScene();
        OpenScene(openScene);
        oldScene = source;

        // Each scene the clone links to gains a back-link to the clone: the scene's own link is
        // registered as action -1 and action i's link as i. For example, if action 2 links to
        // scene 7, scene 7 gets AddLink(clone id, 2) and is saved.
        SceneCase linkedScene;
        if (scene.Link > -1)
        {
            linkedScene = GameData.GetScene(scene.Link);
            linkedScene.AddLink(openScene, -1);
            SaveLinked(scene.Link);
        }

        for (var i = 0; i < scene.Actions.Count; i++)
            if (scene.Actions[i].Link > -1)
            {
                linkedScene = GameData.GetScene(scene.Actions[i].Link);
                linkedScene.AddLink(openScene, i);
                SaveLinked(scene.Actions[i].Link);
            }

        RefreshScene();
    }

    /// <summary>
    /// Rebuilds the scene list for the active filter: all buttons go back to ButtonStorage, then
    /// one is taken per scene id, labelled tag plus name and coloured OpenColor[0] for the open
    /// scene and OpenColor[1] otherwise.
    /// </summary>
    private void RefreshScene()
    {
        scenes = GameData.GetScenes(sceneTagActive);
        GameObject button;
        for (var i = 0; i < ui.SceneWindow.childCount; i++)
        {
            // SetParent removes the child from SceneWindow, so i-- keeps the index at 0 and the
            // loop runs until the window is empty; the same idiom empties every pooled list below.
            ui.SceneWindow.GetChild(i).SetParent(ui.ButtonStorage);
            i--;
        }

        for (var i = 0; i < scenes.Count; i++)
        {
            var scene = GameData.GetScene(scenes[i]);
            button = GetObject("Scenes", ui.SceneWindow);
            SetSceneButton(button.GetComponent<Button>(), scenes[i]);
            button.transform.GetChild(0).gameObject.GetComponent<Text>().text = GameData.GetTag(scene.Tag) + scene.Name;
            button.GetComponent<Image>().color = openScene == scenes[i] ? ui.OpenColor[0] : ui.OpenColor[1];
        }
    }

    /// <summary>
    /// Keeps back-links in step with a forward link: adds or removes the entry (open scene, link)
    /// in target scene id and saves it, where link is the action index or -1 for the scene's own
    /// link. Targets below 0 (Me and Back) are skipped, and a self-link records no back-link
    /// because the open scene is skipped too.
    /// </summary>
    private void Link(int id, int link, bool add)
    {
        if (id == openScene) return;
        if (id < 0) return;
        var scene = GameData.GetScene(id);
        if (add)
            scene.AddLink(openScene, link);
        else
            scene.RemoveLink(openScene, link);
        GameData.SaveScene(id);
    }

    /// <summary>
    /// Writes scene id after its back-links changed. As in Link, the open scene is left to
    /// SaveScene, which checks the typed name first.
    /// </summary>
    private void SaveLinked(int id)
    {
        if (id != openScene) GameData.SaveScene(id);
    }

    /// <summary>
    /// Handles a click on scene i by mode. When idle, the current scene is saved first and, if
    /// SaveScene refuses because of a name clash, nothing changes; only a null scene may proceed
    /// without saving. In link mode, the old target loses its back-link, i becomes the link, the
    /// new target gains one, and ClearLink ends link mode and updates BackLink.
    /// </summary>
    private void OpenScene(int i)
    {
        if (i < 0) return;
        if (loadScene) return;
        if (linkConnection == -2)
        {
            if (!SaveScene() && scene != null) return;
            loadScene = true;
            oldScene = openScene;
            openScene = i;
            scene = GameData.GetScene(openScene);
            // scene is null here, so AddScene's save check is skipped and a new scene is created
            // instead.
            if (scene == null)
            {
                AddScene();
                loadScene = false;
            }
            else
            {
                OpenScene();
                RefreshScene();
                loadScene = false;
            }
        }
        else if (linkConnection == -1)
        {
            // -1 stands for the scene's own link in the back-link entry, as in ClearLink and
            // SceneClone.
            Link(scene.Link, -1, false);
            scene.Link = i;
            Link(scene.Link, -1, true);
            LinkText(ui.LinkText, scene.Link);
            ClearLink();
        }
        else
        {
            Link(scene.Actions[linkConnection].Link, linkConnection, false);
            scene.Actions[linkConnection].Link = i;
            Link(scene.Actions[linkConnection].Link, linkConnection, true);
            LinkText(ui.ActionWindow.GetChild(linkConnection).gameObject
                .GetComponent<ActionCaseUi>().LinkText, scene.Actions[linkConnection].Link);
            ClearLink();
        }
    }

    /// <summary>
    /// Copies the typed name into the scene, then asks GameData.FindScene for matches; more than
    /// one counts as a clash, shows the warning and returns false so callers keep the current scene
    /// open. On success the list is redrawn only if the tag or name differs from the Orig values,
    /// panel texts are copied in by SaveAction, and the scene is stored. Returns false when no
    /// scene is open.
    /// </summary>
    private bool SaveScene()
    {
        if (scene == null) return false;
        scene.Name = ui.NameText.text;
        var list = GameData.FindScene(scene, openScene);
        if (list.Count > 1)
        {
            OpenWindow("WarningSave");
            return false;
        }

        if (scene.OrigTag != scene.Tag || scene.Name != scene.OrigName) RefreshScene();
        SaveAction();
        GameData.SaveScene(openScene);
        return true;
    }

    /// <summary>
    /// Creates an empty scene through GameData.AddScene(null) and opens it; like OpenScene, it
    /// refuses when the current scene can't be saved and proceeds without saving when none is open.
    /// </summary>
    private void AddScene()
    {
        if (!SaveScene() && scene != null) return;
        openScene = GameData.AddScene(null);
        scene = GameData.GetScene(openScene);
        OpenScene();
        RefreshScene();
    }

    /// <summary>
    /// Confirmed deletion: the back-links this scene created in other scenes are removed first,
    /// before the deletion shifts later scene ids, then scene 0 is shown, or a fresh scene is made
    /// if GameData has none left.
    /// </summary>
    private void DeliteScene()
    {
        CloseWindow();
        if (scene.Link > -1) Link(scene.Link, -1, false);
        // Link skips targets below 0, so actions linked to Me or Back need no check here.
        for (var i = 0; i < scene.Actions.Count; i++) Link(scene.Actions[i].Link, i, false);

        // Return's scene shifts down with the later scenes; the deleted one has none to return to.
        oldScene = GameData.ShiftLink(oldScene, openScene);
        openScene = GameData.DeliteScene(openScene);
        scene = GameData.GetScene(0);
        if (scene == null)
        {
            AddScene();
            ui.ActionDeliteWindow.SetActive(false);
        }
        else
        {
            OpenScene();
            RefreshScene();
        }
    }

    /// <summary>
    /// Redraws the whole editor from scene without saving anything: header fields, one panel per
    /// action in order, so that panel i belongs to action i, and one button per back-link.
    /// SaveAction, MoveAction and the link handlers rely on that index match.
    /// </summary>
    private void OpenScene()
    {
        ui.TagText.text = GameData.GetTag(scene.Tag);
        ui.NameText.text = scene.Name;
        LinkText(ui.LinkText, scene.Link);

        for (var i = 0; i < ui.ActionWindow.childCount; i++)
        {
            ui.ActionWindow.GetChild(i).SetParent(ui.ActionStorage);
            i--;
        }

        for (var i = 0; i < scene.Actions.Count; i++) OpenAction(i, true);

        for (var i = 0; i < ui.LinkWindow.childCount; i++)
        {
            ui.LinkWindow.GetChild(i).SetParent(ui.ButtonStorage);
            i--;
        }

        for (var i = 0; i < scene.Links.Count; i++)
        {
            // Copied to a local so each lambda captures its own entry rather than the shared loop
            // variable.
            var link = scene.Links[i];
            var button = GetObject("Scenes", ui.LinkWindow);
            var linkButton = button.GetComponent<Button>();
            linkButton.onClick.RemoveAllListeners();
            linkButton.onClick.AddListener(() => OpenScene(link.Id));
            var text = button.transform.GetChild(0).gameObject.GetComponent<Text>();
            LinkText(text, link.Id);
            // The suffix is the linking action's index, or -1 when the other scene's own link
            // points here.
            text.text += $"({link.Action})";
            button.GetComponent<Image>().color = ui.OpenColor[0];
        }
    }

    /// <summary>
    /// Appends an empty action and draws its panel, which lands at the matching index because it is
    /// appended last.
    /// </summary>
    private void AddAction()
    {
        scene.Actions.Add(new ActionCase());
        OpenAction(scene.Actions.Count - 1, true);
        ui.ActionSlider.value = 0;
    }

    /// <summary>
    /// Fills an action panel and binds its buttons to index i. With clear, a pooled panel is
    /// appended, which matches index i only when panels are drawn in order; without it, the panel
    /// already at i is redrawn, as MoveAction does after a swap.
    /// </summary>
    private void OpenAction(int i, bool clear)
    {
        var action = scene.Actions[i];
        var button = clear ? GetObject("Action", ui.ActionWindow) : ui.ActionWindow.GetChild(i).gameObject;
        var actionUi = button.GetComponent<ActionCaseUi>();
        SwitchChange(action, actionUi);
        actionUi.Texts.text = action.Texts;
        actionUi.MeTexts.text = action.MeTexts;
        SetActionButton(actionUi.AddButton, i, "AddLogic");
        SetActionButton(actionUi.LinkButton, i, "Link");
        SetActionButton(actionUi.DelLinkButton, i, "DelLink");
        SetActionButton(actionUi.UpButton, i, "Up");
        SetActionButton(actionUi.DownButton, i, "Down");
        SetActionButton(actionUi.DelButton, i, "Delite");
        SetActionButton(actionUi.TpButton, i, "Tp");
        SetActionButton(actionUi.BackButton, i, "BackLink");
        SetActionButton(actionUi.SetRole.GetComponent<Button>(), i, "SetRole");
        SetActionButton(actionUi.SetEmotion.GetComponent<Button>(), i, "SetEmotion");
        actionUi.SetRole.transform.GetChild(0).gameObject.GetComponent<Text>().text =
            GameData.GetWord("role", action.Role);
        actionUi.SetEmotion.transform.GetChild(0).gameObject.GetComponent<Text>().text =
            GameData.GetEmotionName(action.Emotion);
        SetActionButton(actionUi.SetBg, i, "SetBg");
        SetActionButton(actionUi.BgClear, i, "SetBgClear");
        LinkText(actionUi.LinkText, action.Link);
        actionUi.Num.text = i.ToString();
        LoadLogic(i, action, actionUi);
        SetBgIcon(action, actionUi);
    }

    /// <summary>
    /// Redraws the logic rows of action i: old rows go back to LogicButtonStorage, and each entry
    /// gets a row with its number in child 0, an edit button in child 1 labelled with the LogicText
    /// summary, and a delete button in child 2.
    /// </summary>
    private void LoadLogic(int i, ActionCase actionCase, ActionCaseUi actionCaseUi)
    {
        GameObject button = null;
        for (var j = 0; j < actionCaseUi.Actions.childCount; j++)
        {
            actionCaseUi.Actions.GetChild(j).SetParent(ui.LogicButtonStorage);
            j--;
        }

        for (var j = 0; j < actionCase.Logic.Count; j++)
        {
            // Copy of j for the closures, since the for variable is shared by all iterations.
            var index = j;
            button = GetObject("LogicAction", actionCaseUi.Actions);
            // These buttons come from a pool, so their earlier delete and edit handlers are cleared.
            button.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            button.transform.GetChild(2).gameObject.GetComponent<Button>().onClick
                .AddListener(() => DeliteLogic(i, index, actionCase, actionCaseUi));
            button.transform.GetChild(1).gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            button.transform.GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(() => AddLogic(index, i));

            button.transform.GetChild(0).gameObject.GetComponent<Text>().text = j.ToString();
            LogicText(actionCase.Logic[j], button.transform.GetChild(1).GetChild(0).gameObject.GetComponent<Text>());
        }
    }

    /// <summary>
    /// The full redraw rebinds the remaining rows, whose indices shift down by one after RemoveAt.
    /// </summary>
    private void DeliteLogic(int i, int j, ActionCase actionCase, ActionCaseUi actionCaseUi)
    {
        actionCase.Logic.RemoveAt(j);
        LoadLogic(i, actionCase, actionCaseUi);
    }

    /// <summary>
    /// Builds the summary shown on a logic row: the kind name from LogicList at logic.Mood, then
    /// one word group per entry, each followed by a space. tayp entries read three slots, a list
    /// name, a word in that list and a word in its Parametr list, joined by a dot; gtayp reads two;
    /// i prints the number; any other Mood names the word list for slot 0. An i entry with Num[0]
    /// of 25 adds "25 ".
    /// </summary>
    private void LogicText(LogicAction logic, Text text)
    {
        var list = GameData.LogicList();
        var str = $"{list[logic.Mood]} ";
        for (var j = 0; j < logic.Nums.Count; j++)
        {
            var nums = logic.Nums[j].Num;
            switch (logic.Nums[j].Mood)
            {
                case "tayp":
                    var list1 = GameData.GetWords("tayp");
                    var tayp = list1[nums[0]];
                    str += GameData.GetWord(tayp, nums[1]);
                    str += ".";
                    str += GameData.GetWord(tayp + "Parametr", nums[2]);
                    break;
                case "gtayp":
                    list1 = GameData.GetWords("gtayp");
                    tayp = list1[nums[0]];
                    str += GameData.GetWord(tayp, nums[1]);
                    break;
                case "i":
                    str += nums[0].ToString();
                    break;
                default:
                    str += GameData.GetWord(logic.Nums[j].Mood, nums[0]);
                    break;
            }

            str += " ";
        }

        text.text = str;
    }

    /// <summary>
    /// Swaps action i with its neighbour and renumbers the back-links both actions hold in other
    /// scenes through MoveLink(openScene, from, to). The top action can't go up and the last can't
    /// go down. Texts are saved first because both panels are redrawn from the scene. Moving down
    /// with i of 2: the action now at 3 came from 2 (MoveLink 2 to 3), and the one now at 2 came
    /// from 3 (MoveLink 3 to 2).
    /// </summary>
    private void MoveAction(int i, bool up = false)
    {
        if (up && i == 0) return;
        SaveAction();
        if (up)
        {
            var temp = scene.Actions[i - 1];
            scene.Actions[i - 1] = scene.Actions[i];
            scene.Actions[i] = temp;
            OpenAction(i - 1, false);

            if (scene.Actions[i - 1].Link > -1)
            {
                var linkedScene = GameData.GetScene(scene.Actions[i - 1].Link);
                linkedScene.MoveLink(openScene, i, i - 1);
                SaveLinked(scene.Actions[i - 1].Link);
            }
        }
        else
        {
            if (i == scene.Actions.Count - 1) return;
            var temp = scene.Actions[i + 1];
            scene.Actions[i + 1] = scene.Actions[i];
            scene.Actions[i] = temp;
            OpenAction(i + 1, false);

            if (scene.Actions[i + 1].Link > -1)
            {
                var linkedScene = GameData.GetScene(scene.Actions[i + 1].Link);
                linkedScene.MoveLink(openScene, i, i + 1);
                SaveLinked(scene.Actions[i + 1].Link);
            }
        }

        // Both directions finish here by redrawing slot i and moving its back-link from the
        // neighbour's index to i.
        OpenAction(i, false);
        if (scene.Actions[i].Link > -1)
        {
            var linkedScene = GameData.GetScene(scene.Actions[i].Link);
            linkedScene.MoveLink(openScene, up ? i - 1 : i + 1, i);
            SaveLinked(scene.Actions[i].Link);
        }
    }

    /// <summary>
    /// Asks for confirmation in the window shared with scene deletion, so the confirm button's
    /// earlier handler is removed before binding index i.
    /// </summary>
    private void DeliteAction(int i)
    {
        ui.ActionDeliteWindow.SetActive(true);
        ui.ActionDeliteWindow.transform.GetChild(0).gameObject.GetComponent<Text>().text = $"Are you sure you want to delete the action {i} ?";
        var button = ui.ActionDeliteWindow.transform.GetChild(1).gameObject.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => DeliteActionUse(i));
    }

    /// <summary>
    /// Confirm handler; -1 is the cancel path and only hides the window, while a real index drops
    /// the action's back-link, renumbers later ones and redraws the scene.
    /// </summary>
    private void DeliteActionUse(int i)
    {
        if (i != -1)
        {
            // OpenScene redraws from the scene, so the typed texts and, below, the name are copied
            // in first, as SaveScene does.
            SaveAction();
            if (scene.Actions[i].Link > -1)
            {
                var linkedScene = GameData.GetScene(scene.Actions[i].Link);
                linkedScene.RemoveLink(openScene, i);
                SaveLinked(scene.Actions[i].Link);
            }

            scene.Actions.RemoveAt(i);
            // Later actions shift down one index, so their targets are renumbered.
            for (var j = i; j < scene.Actions.Count; j++)
                if (scene.Actions[j].Link > -1)
                {
                    GameData.GetScene(scene.Actions[j].Link).MoveLink(openScene, j + 1, j);
                    SaveLinked(scene.Actions[j].Link);
                }
            // Panel i goes back to the pool before the full redraw draws one panel per remaining
            // action.
            ui.ActionWindow.GetChild(i).SetParent(ui.ActionStorage);
            scene.Name = ui.NameText.text;
            OpenScene();
        }

        ui.ActionDeliteWindow.SetActive(false);
    }

    /// <summary>
    /// Toggles link mode for the scene's link (-1) or action i: a first click arms it and shows the
    /// message, a second click on the same button cancels back to -2. While armed, the next scene
    /// click is handled by OpenScene's link branch.
    /// </summary>
    private void SetLink(int i)
    {
        var act = !(i == linkConnection);
        ui.LinkMessage.SetActive(act);
        if (act)
            linkConnection = i;
        else
            linkConnection = -2;
    }

    /// <summary>
    /// Always leaves link mode. With the default -2 it only recomputes BackLink, as after OpenScene
    /// sets a link. Otherwise it drops the link of the scene (-1) or of action i together with its
    /// back-link, and sets it to -1 (shown as Link:Me) or, with alt, to -2 (shown as Link:Back).
    /// </summary>
    private void ClearLink(int i = -2, bool alt = false)
    {
        linkConnection = -2;
        ui.LinkMessage.SetActive(false);
        if (i == -2)
        {
            SetBackLink();
            return;
        }

        if (i == -1)
        {
            Link(scene.Link, -1, false);
            scene.Link = alt ? -2 : -1;
            LinkText(ui.LinkText, scene.Link);
        }
        else
        {
            Link(scene.Actions[i].Link, i, false);
            scene.Actions[i].Link = alt ? -2 : -1;
            LinkText(ui.ActionWindow.GetChild(i).gameObject.GetComponent<ActionCaseUi>().LinkText,
                scene.Actions[i].Link);
        }

        SetBackLink();
    }

    /// <summary>
    /// -2 and -1 are the two special targets; any other value is a scene id shown as tag plus name.
    /// </summary>
    private void LinkText(Text text, int link)
    {
        if (link == -2)
            text.text = $"Link:Back";
        else if (link == -1)
            text.text = $"Link:Me";
        else
            text.text = $"Link:" + GameData.GetSceneTag(link) + GameData.GetSceneName(link);
    }

    private void SwitchChange(ActionCase actionCase, ActionCaseUi actionCaseUI)
    {
        for (var i = 0; i < actionCaseUI.Actions.childCount; i++) GetComponnetSwitchs(actionCaseUI.Actions.GetChild(i));
    }

    /// <summary>
    /// Changes only the open scene; the list is redrawn at the next save, because SaveScene
    /// compares Tag with OrigTag.
    /// </summary>
    private void SwitchTag(int i)
    {
        CloseWindow();
        scene.Tag = i;
        ui.TagText.text = GameData.GetTag(scene.Tag);
    }

    private void SwitchTagFilter(int i)
    {
        CloseWindow();
        sceneTagActive = i;
        ui.TagFilterText.text = GameData.GetTag(sceneTagActive);
        RefreshScene();
    }

    /// <summary>
    /// Both tag windows get one button per entry of GetTagList, and AddTagButtonListener binds each
    /// by its child position, so button k picks tag k.
    /// </summary>
    private void LoadTagButton()
    {
        ui.SwitchTagButton.onClick.AddListener(() => OpenWindow("SwitchTag"));
        ui.SwitchTagFilterButton.onClick.AddListener(() => OpenWindow("SwitchTagFilter"));

        ui.DelTagFilterButton.onClick.AddListener(() => SwitchTagFilter(-1));

        ui.TagFilterText.text = GameData.GetTag(sceneTagActive);

        var trans = ui.SwitchTagWindow.GetChild(0).GetChild(0);
        var sceneTag = GameData.GetTagList();
        AddTagButton(sceneTag, trans);

        trans = ui.SwitchTagFilterWindow.GetChild(0).GetChild(0);
        AddTagButton(sceneTag, trans, true);
    }

    /// <summary>
    /// Only the part before the first underscore selects the window; the callers pass bare names.
    /// DeliteScene rebinds the shared confirm button to scene deletion and names the scene by its
    /// typed name.
    /// </summary>
    private void OpenWindow(string str)
    {
        var list = str.Split('_');
        switch (list[0])
        {
            case "SwitchTag":
                ui.SwitchTagWindow.gameObject.SetActive(true);
                break;
            case "SwitchTagFilter":
                ui.SwitchTagFilterWindow.gameObject.SetActive(true);
                break;
            case "DeliteScene":
                ui.ActionDeliteWindow.SetActive(true);
                ui.ActionDeliteWindow.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Are you sure you want to delete the Scene " + GameData.GetTag(scene.Tag) + ui.NameText.text + " ?";
                var button = ui.ActionDeliteWindow.transform.GetChild(1).gameObject.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => DeliteScene());
                break;
            case "WarningSave":
                ui.WarningSave.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hides the tag, confirm and warning popups and ends link mode through ClearLink, which also
    /// recomputes BackLink.
    /// </summary>
    private void CloseWindow()
    {
        ui.SwitchTagWindow.gameObject.SetActive(false);
        ui.SwitchTagFilterWindow.gameObject.SetActive(false);
        ui.ActionDeliteWindow.SetActive(false);
        ui.WarningSave.SetActive(false);
        ClearLink();
    }

    /// <summary>
    /// Takes the first pooled object from the matching storage, or instantiates a prefab when that
    /// storage is empty, and parents it under trans. Icon draws from ButtonStorage like Scenes but
    /// instantiates IconOrig when that pool is empty. An unknown key returns null without
    /// parenting.
    /// </summary>
    private GameObject GetObject(string str, Transform trans)
    {
        GameObject ret = null;
        switch (str)
        {
            case "Scenes":
                ret = ui.ButtonStorage.childCount > 0
                    ? ui.ButtonStorage.GetChild(0).gameObject
                    : AddObject("Button");
                break;
            case "Action":
                ret = ui.ActionStorage.childCount > 0
                    ? ui.ActionStorage.GetChild(0).gameObject
                    : AddObject("Action");
                break;
            case "Icon":
                ret = ui.ButtonStorage.childCount > 0
                    ? ui.ButtonStorage.GetChild(0).gameObject
                    : AddObject("Icon");
                break;
            case "LogicAction":
                ret = ui.LogicButtonStorage.childCount > 0
                    ? ui.LogicButtonStorage.GetChild(0).gameObject
                    : AddObject("LogicButton");
                break;
        }

        if (ret != null) ret.transform.SetParent(trans);
        return ret;
    }

    /// <summary>
    /// Maps a key to a prefab in ui and instantiates it unparented; an unknown key returns null.
    /// </summary>
    private GameObject AddObject(string str)
    {
        GameObject button = null;
        switch (str)
        {
            case "Button2":
                button = Instantiate(ui.ButtonOrig2);
                break;
            case "Button3":
                button = Instantiate(ui.ButtonOrig3);
                break;
            case "Button":
                button = Instantiate(ui.ButtonOrig);
                break;
            case "Action":
                button = Instantiate(ui.ActionOrig);
                break;
            case "Icon":
                button = Instantiate(ui.IconOrig);
                break;
            case "LogicButton":
                button = Instantiate(ui.LogicButtonOrig);
                break;
        }

        return button;
    }

    /// <summary>
    /// Fills the role list from the role words and the emotion list from EmotionList; each button's
    /// index is the id it passes to SetRoleEmotion. Both windows start hidden.
    /// </summary>
    private void LoadEmotionWindow()
    {
        var list = GameData.GetWords("role");
        GameObject button;
        for (var i = 0; i < list.Count; i++)
        {
            button = GetObject("Scenes", ui.RoleList);
            SetRoleAction(button.GetComponent<Button>(), i);
            button.transform.GetChild(0).gameObject.GetComponent<Text>().text = list[i];
        }

        list = GameData.EmotionList();
        for (var i = 0; i < list.Count; i++)
        {
            button = GetObject("Scenes", ui.EmotionList);
            SetRoleAction(button.GetComponent<Button>(), i, false);
            button.transform.GetChild(0).gameObject.GetComponent<Text>().text = list[i];
        }

        ui.RoleListMain.SetActive(false);
        ui.EmotionListMain.SetActive(false);
    }

    /// <summary>
    /// Builds the background picker: child 0 closes it, one icon per background calls SetBg with
    /// its index, and the time and weather buttons change GameData settings and then refresh the
    /// icons.
    /// </summary>
    private void LoadBgWindow()
    {
        ui.BgWindowMain.transform.GetChild(0).gameObject.GetComponent<Button>().onClick
            .AddListener(() => CloseBgWindow());
        for (var i = 0; i < GameData.BgSize(); i++)
        {
            var button = GetObject("Icon", ui.BgWindow);
            SetBg(button.GetComponent<Button>(), i);
        }

        for (var i = 0; i < GameData.BgTimeSize(); i++)
        {
            var button = GetObject("Scenes", ui.BgTimeWindow);
            SetBgTime(button.GetComponent<Button>(), i, true);
            button.transform.GetChild(0).gameObject.GetComponent<Text>().text = GameData.GetWord("TimeBg", i);
        }

        for (var i = 0; i < GameData.BgWeatherSize(); i++)
        {
            var button = GetObject("Scenes", ui.BgWeatherWindow);
            SetBgTime(button.GetComponent<Button>(), i, false);
            button.transform.GetChild(0).gameObject.GetComponent<Text>().text = GameData.GetWord("Weather", i);
        }

        LoadBgList();
    }

    /// <summary>
    /// Icon i shows the first sprite of GameData.GetBg(i); this runs again after each time or
    /// weather click.
    /// </summary>
    private void LoadBgList()
    {
        for (var i = 0; i < ui.BgWindow.childCount; i++)
        {
            var bg = GameData.GetBg(i);
            ui.BgWindow.GetChild(i).GetChild(0).gameObject.GetComponent<Image>().sprite = bg.Sprites[0];
        }
    }

    /// <summary>
    /// Bg -1 means no background and is shown as an empty sprite; clearing through SetBg(-1) ends
    /// here.
    /// </summary>
    private void SetBgIcon(ActionCase actionCase, ActionCaseUi actionCaseUi)
    {
        var icon = actionCaseUi.SetBg.gameObject.transform.GetChild(0).gameObject.GetComponent<Image>();
        if (actionCase.Bg != -1)
        {
            var bg = GameData.GetBg(actionCase.Bg);
            icon.sprite = bg.Sprites[0];
        }
        else
        {
            icon.sprite = null;
        }
    }

    private void SetBg(int id)
    {
        // Applies only while an action is selected through OpenBgWindow or its bg-clear button, and
        // ends back in idle mode.
        if (linkConnection > -1)
        {
            var action = scene.Actions[linkConnection];
            var actionUi = ui.ActionWindow.GetChild(linkConnection).gameObject.GetComponent<ActionCaseUi>();
            action.Bg = id;
            SetBgIcon(action, actionUi);
            ui.BgWindowMain.SetActive(false);
            linkConnection = -2;
        }
    }
    
    /// <summary>
    /// Child 0 of the logic window reopens the kind list, child 1 closes without saving and child 2
    /// saves.
    /// </summary>
    private void SetLogicUi()
    {
        ui.LogicWindow.transform.GetChild(0).gameObject.GetComponent<Button>().onClick
            .AddListener(() => LogicSelectList());
        ui.LogicWindow.transform.GetChild(1).gameObject.GetComponent<Button>().onClick
            .AddListener(() => CloseLogicWindow());
        ui.LogicWindow.transform.GetChild(2).gameObject.GetComponent<Button>().onClick
            .AddListener(() => SaveLogic());
    }

    /// <summary>
    /// Applies choice k from the list LogicSelectList showed. i of -1 means a kind was picked,
    /// which restarts the entry list. Otherwise slot j of entry i takes k, and later slots reset to
    /// 0 because their lists depend on earlier ones, as tayp slot 1 depends on slot 0.
    /// </summary>
    private void SetLogic(int i, int j, int k)
    {
        if (i == -1)
        {
            LogicSetMood(k);
        }
        else
        {
            if (logic.Nums[i].Mood != "i")
            {
                logic.Nums[i].Num[j] = k;
                for (var n = j + 1; n < logic.Nums[i].Num.Count; n++) logic.Nums[i].Num[n] = 0;
            }
            else
            {
                // For i entries, k instead indexes this step table: k of 2 adds 25 to the number,
                // and k of 9 adds -10.
                var nums = new[] {100, 50, 25, 10, 5, 1, -100, -50, -25, -10, -5, -1};
                logic.Nums[i].Num[0] += nums[k];
            }

            RebuildLogicText(i);
        }
    }

    /// <summary>
    /// Собрать тест логики заново для всех элементов
    /// </summary>
    private void RebuildLogicText()
    {
        for (var j = 0; j < logic.Nums.Count; j++)
            RebuildLogicText(j);
    }

    /// <summary>
    /// Собрать тест логики заново для одного элемента
    /// </summary>
    private void RebuildLogicText(int i)
    {
        // Uses the same word rules as LogicText but writes each word to its own slot button in row
        // i of LogicButtons; a one-word row is itself the button, so its text is in child 0.
        var words = new List<string>();
        var now = logic.Nums[i];
        switch (now.Mood)
        {
            case "tayp":
                var list1 = GameData.GetWords("tayp");
                words.Add(list1[now.Num[0]]);
                words.Add(GameData.GetWord(words[0], now.Num[1]));
                words.Add(GameData.GetWord(words[0] + "Parametr", now.Num[2]));
                break;
            case "gtayp":
                list1 = GameData.GetWords("gtayp");
                words.Add(list1[now.Num[0]]);
                words.Add(GameData.GetWord(words[0], now.Num[1]));
                break;
            case "i":
                words.Add(now.Num[0].ToString());
                break;
            default:
                words.Add(GameData.GetWord(now.Mood, now.Num[0]));
                break;
        }

        if (words.Count == 1) ui.LogicButtons.GetChild(i).GetChild(0).gameObject.GetComponent<Text>().text = words[0];
        else
        {
            for (var j = 0; j < words.Count; j++)
                ui.LogicButtons.GetChild(i).GetChild(j).GetChild(0).gameObject.GetComponent<Text>().text = words[j];
        }
    }

    /// <summary>
    /// Opens the logic window for action l, with i the entry to edit or -1 for a new one; l stays
    /// in linkConnection until SaveLogic or CloseLogicWindow. A new entry starts as kind 0 with its
    /// default slots. An edit passes -(Mood + 1), which LogicSetMood reads as: show this kind's
    /// name and keep the slots. Mood 3 becomes -4, and -(-4 + 1) gives 3 back.
    /// </summary>
    private void AddLogic(int i, int l)
    {
        linkConnection = l;
        logicId = i;
        ui.LogicWindow.SetActive(true);
        if (i == -1)
        {
            logic = new LogicAction(0);
            LogicSetMood(0);
        }
        else
        {
            logic = new LogicAction(scene.Actions[linkConnection].Logic[i]);
            LogicSetMood(-(logic.Mood + 1));
        }

        LogicSelectList();
    }

    /// <summary>
    /// Fills the shared choice list: with i of -1 the kinds from LogicList, otherwise the options
    /// for slot j of entry i. tayp slot 0 offers four fixed list names, slot 1 the words of the
    /// chosen list and slot 2 its Parametr words; gtayp offers three names over two slots; other
    /// moods use their own word list. Buttons are pooled or added to match the count and bound to
    /// SetLogic(i, j, n).
    /// </summary>
    private void LogicSelectList(int i = -1, int j = 0)
    {
        List<string> list = null;
        if (i == -1)
        {
            list = new List<string>(GameData.LogicList());
        }
        else
        {
            var now = logic.Nums[i];
            switch (now.Mood)
            {
                case "tayp":
                    var list1 = new[] {"charter", "item", "role", "parametr"};
                    switch (j)
                    {
                        case 0:
                            list = new List<string>(list1);
                            break;
                        case 1:
                            list = GameData.GetWords(list1[now.Num[0]]);
                            break;
                        case 2:
                            list = GameData.GetWords(list1[now.Num[0]] + "Parametr");
                            break;
                    }

                    break;
                case "gtayp":
                    list1 = new[] {"charter", "item", "role"};
                    switch (j)
                    {
                        case 0:
                            list = new List<string>(list1);
                            break;
                        case 1:
                            list = GameData.GetWords(list1[now.Num[0]]);
                            break;
                    }

                    break;
                default:
                    list = GameData.GetWords(now.Mood);
                    break;
            }

            Debug.Log(list.Count);
        }

        // Extra buttons return to ButtonStorage, and n-- keeps n at list.Count while the child
        // count drops; with 7 children and 4 items, child 4 is moved three times.
        for (var n = list.Count; n < ui.LogicButtonsList.childCount; n++)
        {
            ui.LogicButtonsList.GetChild(n).SetParent(ui.ButtonStorage);
            n--;
        }

        for (var n = ui.LogicButtonsList.childCount; n < list.Count; n++)
            GetObject("Scenes", ui.LogicButtonsList);

        for (var n = 0; n < list.Count; n++)
        {
            var trans = ui.LogicButtonsList.GetChild(n);
            SetLogic(trans.gameObject.GetComponent<Button>(), i, j, n);
            trans.GetChild(0).gameObject.GetComponent<Text>().text = list[n];
        }
    }

    /// <summary>
    /// j of 0 or more restarts the entry as kind j, with default entries chosen by the kind's name;
    /// each entry names the word list its slots draw from, tayp gets 3 slots and gtayp 2, matching
    /// what the text builders read, and unlisted names get none. A negative j only sets the title.
    /// Either way, the slot buttons are then rebuilt from logic.Nums.
    /// </summary>
    private void LogicSetMood(int j)
    {
        var list1 = GameData.LogicList();

        if (j > -1)
        {
            logic.Nums = new List<LogicActionCase>();
            logic.Mood = j;
            Debug.Log(j);
            ui.LogicWindow.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = list1[j];
            switch (list1[j])
            {
                case "SetRoleC":
                    logic.Nums.Add(new LogicActionCase("role", 1));
                    logic.Nums.Add(new LogicActionCase("charter", 1));
                    break;
                case "SetRoleR":
                    logic.Nums.Add(new LogicActionCase("role", 1));
                    logic.Nums.Add(new LogicActionCase("role", 1));
                    break;
                case "O==O":
                    logic.Nums.Add(new LogicActionCase("tayp", 3));
                    logic.Nums.Add(new LogicActionCase("==", 1));
                    logic.Nums.Add(new LogicActionCase("tayp", 3));
                    break;
                case "O==N":
                    logic.Nums.Add(new LogicActionCase("tayp", 3));
                    logic.Nums.Add(new LogicActionCase("==", 1));
                    logic.Nums.Add(new LogicActionCase("i", 1));
                    break;
                case "CallActor":
                    logic.Nums.Add(new LogicActionCase("gtayp", 2));
                    logic.Nums.Add(new LogicActionCase("i", 1));
                    logic.Nums.Add(new LogicActionCase("tp", 1));
                    break;
                case "ClearActor":
                    break;
                case "Fun":
                    logic.Nums.Add(new LogicActionCase("fun", 1));
                    break;
                case "Bool":
                    logic.Nums.Add(new LogicActionCase("approvals", 1));
                    logic.Nums.Add(new LogicActionCase("bs", 1));
                    logic.Nums.Add(new LogicActionCase("b", 1));
                    break;
                case "C==O":
                    logic.Nums.Add(new LogicActionCase("counters", 1));
                    logic.Nums.Add(new LogicActionCase("==", 1));
                    logic.Nums.Add(new LogicActionCase("tayp", 3));
                    break;
                case "C==N":
                    logic.Nums.Add(new LogicActionCase("counters", 1));
                    logic.Nums.Add(new LogicActionCase("==", 1));
                    logic.Nums.Add(new LogicActionCase("i", 1));
                    break;
            }
        }
        else
            ui.LogicWindow.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = list1[-(j + 1)];

        for (var i = 0; i < ui.LogicButtons.childCount; i++)
        {
            ui.LogicButtons.GetChild(i).SetParent(ui.BinStorage);
            i--;
        }

        // Destroy takes effect at the end of the frame, so the children stay in place and a plain
        // forward loop reaches them all.
        for (var i = 0; i < ui.BinStorage.childCount; i++)
            Destroy(ui.BinStorage.GetChild(i).gameObject);

        for (var i = 0; i < logic.Nums.Count; i++)
        {
            if (logic.Nums[i].Num.Count == 0) continue;
            // The row's prefab depends on the slot count; a one-slot row is itself the button,
            // otherwise each child is a slot button bound to (entry, slot).
            var trans = ButtonPrefabs(logic.Nums[i].Num.Count);
            if (trans.childCount == 1)
                SetLogicButton(trans.gameObject.GetComponent<Button>(), i, 0);
            else
            {
                for (var k = 0; k < trans.childCount; k++)
                    SetLogicButton(trans.GetChild(k).gameObject.GetComponent<Button>(), i, k);
            }
        }

        RebuildLogicText();
    }

    internal static void GetComponnetSwitchs(Transform trans)
    {
    }

    #region Listener

    private void SetSceneButton(Button button, int i)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OpenScene(i));
    }

    /// <summary>
    /// Copies the typed texts of panel i into action i; this relies on OpenScene drawing panels in
    /// action order and must run before any redraw from the scene.
    /// </summary>
    private void SaveAction()
    {
        for (var i = 0; i < scene.Actions.Count; i++)
        {
            var actionUi = ui.ActionWindow.GetChild(i).gameObject.GetComponent<ActionCaseUi>();
            scene.Actions[i].Texts = actionUi.Texts.text;
            scene.Actions[i].MeTexts = actionUi.MeTexts.text;
        }
    }

    /// <summary>
    /// Pooled panels keep old listeners, so they are cleared first. Each handler captures i, so the
    /// buttons must be rebound whenever the action's index changes, as OpenAction does after moves
    /// and deletes.
    /// </summary>
    private void SetActionButton(Button button, int i, string str)
    {
        button.onClick.RemoveAllListeners();
        switch (str)
        {
            case "Link":
                button.onClick.AddListener(() => SetLink(i));
                break;
            case "DelLink":
                button.onClick.AddListener(() => ClearLink(i));
                break;
            case "BackLink":
                button.onClick.AddListener(() => ClearLink(i, true));
                break;
            case "Up":
                button.onClick.AddListener(() => MoveAction(i, true));
                break;
            case "Down":
                button.onClick.AddListener(() => MoveAction(i));
                break;
            case "Delite":
                button.onClick.AddListener(() => DeliteAction(i));
                break;
            case "Tp":
                button.onClick.AddListener(() => Tp(i));
                break;
            case "SetBg":
                button.onClick.AddListener(() => OpenBgWindow(i));
                break;
            case "SetBgClear":
                // Selecting the action first is what SetBg needs, and it applies -1 at once and
                // then resets the mode.
                button.onClick.AddListener(() => { linkConnection = i; SetBg(-1); });
                break;
            case "SetRole":
                button.onClick.AddListener(() => OpenRoleWindow(i));
                break;
            case "SetEmotion":
                button.onClick.AddListener(() => OpenEmotionWindow(i));
                break;
            case "AddLogic":
                button.onClick.AddListener(() => AddLogic(-1, i));
                break;
        }
    }

    private void Tp(int i)
    {
        OpenScene(scene.Actions[i].Link);
    }

    /// <summary>
    /// The index stays in linkConnection until SetBg or CloseBgWindow resets it.
    /// </summary>
    private void OpenBgWindow(int i)
    {
        linkConnection = i;
        ui.BgWindowMain.SetActive(true);
    }

    private void OpenRoleWindow(int i)
    {
        linkConnection = i;
        ui.RoleListMain.SetActive(true);
    }

    private void OpenEmotionWindow(int i)
    {
        linkConnection = i;
        ui.EmotionListMain.SetActive(true);
    }

    /// <summary>
    /// BackLink is true when the scene's link or any action's link is -2, the Back target.
    /// </summary>
    private void SetBackLink()
    {
        if (scene == null) return;
        scene.BackLink = scene.Link == -2;
        if (!scene.BackLink)
        {
            foreach (var action in scene.Actions)
                if (action.Link == -2)
                {
                    scene.BackLink = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Создать кнопки для меняющихся окон
    /// </summary>
    private void AddTagButton(string[] sceneTag, Transform trans, bool filter = false)
    {
        GameObject button = null;
        for (var i = 0; i < sceneTag.Length; i++)
        {
            button = GetObject("Scenes", trans);
            button.transform.GetChild(0).gameObject.GetComponent<Text>().text = $"[{sceneTag[i]}]";
        }

        for (var i = 0; i < trans.childCount; i++) {AddTagButtonListener(trans.GetChild(i).gameObject.GetComponent<Button>(), i, filter);}
    }

    /// <summary>
    /// создать события для кнопок с классом
    /// </summary>
    private void AddTagButtonListener(Button button, int i, bool filter)
    {
        if (filter)
            button.onClick.AddListener(() => SwitchTagFilter(i));
        else
            button.onClick.AddListener(() => SwitchTag(i));
    }

    private void SetRoleEmotion(int id, bool mood)
    {
        // linkConnection must be a valid action index set by OpenRoleWindow or OpenEmotionWindow;
        // it goes back to idle afterwards.
        var now = ui.ActionWindow.GetChild(linkConnection).gameObject.GetComponent<ActionCaseUi>();
        Debug.Log(now);
        switch (mood)
        {
            case true:
                scene.Actions[linkConnection].Role = id;
                ui.RoleListMain.SetActive(false);
                now.SetRole.transform.GetChild(0).gameObject.GetComponent<Text>().text = GameData.GetWord("role", id);
                break;
            default:
                scene.Actions[linkConnection].Emotion = id;
                ui.EmotionListMain.SetActive(false);
                now.SetEmotion.transform.GetChild(0).gameObject.GetComponent<Text>().text =
                    GameData.GetEmotionName(id);
                break;
        }

        linkConnection = -2;
    }

    private void SetRoleAction(Button button, int id, bool mood = true)
    {
        button.onClick.AddListener(() => SetRoleEmotion(id, mood));
    }

    private void CloseBgWindow()
    {
        linkConnection = -2;
        ui.BgWindowMain.SetActive(false);
    }

    /// <summary>
    /// UnityEvent listeners run in the order added, so the setting changes before LoadBgList
    /// redraws the icons.
    /// </summary>
    private void SetBgTime(Button button, int id, bool mood)
    {
        if (mood)
            button.onClick.AddListener(() => GameData.SetBgTime(id));
        else
            button.onClick.AddListener(() => GameData.SetBgWeather(id));
        
        button.onClick.AddListener(LoadBgList);
    }

    private void SetBg(Button button, int id)
    {
        button.onClick.AddListener(() => SetBg(id));
    }

    private void CloseLogicWindow()
    {
        Debug.Log("Use");
        linkConnection = -2;
        ui.LogicWindow.SetActive(false);
    }

    /// <summary>
    /// Writes the working entry back at logicId, or appends it when logicId is -1, then orders the
    /// list by Mood; OrderBy keeps entries of the same kind in their previous order, so kinds 0 and
    /// 2 plus a new 1 become 0, 1, 2. The rows are redrawn so their handlers match the new indices.
    /// </summary>
    private void SaveLogic()
    {
        Debug.Log("Use");
        if (logicId != -1)
            scene.Actions[linkConnection].Logic[logicId] = logic;
        else
            scene.Actions[linkConnection].Logic.Add(logic);
        Debug.Log(scene.Actions[linkConnection].Logic.Count);
        scene.Actions[linkConnection].Logic = scene.Actions[linkConnection].Logic
            .OrderBy(x => x.Mood).ToList();
        LoadLogic(linkConnection, scene.Actions[linkConnection], ui.ActionWindow.GetChild(linkConnection).gameObject.GetComponent<ActionCaseUi>());
        CloseLogicWindow();
    }

    private void SetLogic(Button button, int i, int j, int k)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => SetLogic(i, j, k));
    }

    private void SetLogicButton(Button button, int i, int j)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => LogicSelectList(i, j));
    }

    /// <summary>
    /// Instantiates a fresh row for an entry with 1, 2 or 3 slots from the Button, Button2 or
    /// Button3 prefab and parents it under LogicButtons; these rows are not pooled, and
    /// LogicSetMood destroys them.
    /// </summary>
    private Transform ButtonPrefabs(int i)
    {
        GameObject button = null;
        switch (i)
        {
            case 1:
                button = AddObject("Button");
                break;
            case 2:
                button = AddObject("Button2");
                break;
            case 3:
                button = AddObject("Button3");
                break;
        }

        button.transform.SetParent(ui.LogicButtons);
        return button.transform;
    }

    #endregion
}
