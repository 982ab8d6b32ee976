/*
 * Plays scenes from GameData as a click-through text log. Each left click calls PlayNextAction,
 * which prints the next action's text, jumps to a linked scene, or shows a run of consecutive
 * linked actions as choice buttons that call PlayScenes. num is the next action index and oldScene
 * the current scene index. backLink is a stack of return points, with Min as the scene and Max as
 * the action; entering a BackLink scene pushes one and the -2 target pops it.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using UnityEngine.UI;

public class TextReader : MonoBehaviour {
    public TextReaderUI ui;
    private SceneCase scene;
    private bool useButton;
    private int num;
    private int oldScene;
    private List<intM> backLink = new List<intM>();
    /// <summary>
    /// Reuses the first pooled button in ButtonStorage, or else instantiates the template; any name
    /// other than "Button" gives null.
    /// </summary>
    private GameObject GetObject(string str) {
        GameObject a = null;
        switch (str) {
            case "Button":
                if (ui.ButtonStorage.childCount == 0) a = Instantiate(ui.ButtonOrig);
                else a = ui.ButtonStorage.GetChild(0).gameObject;
                break;
        }
        return a;
    }
    private void SetExit() {
        ui.Exit.onClick.AddListener(() => CloseWindow());
    }
    private void CloseWindow()
    {
        ui.gameObject.SetActive(false);
    }
    public void TextManager(string str) {
        Transform a;
        // The log holds at most 20 lines. Past that, the oldest line is reparented away and back,
        // which moves it to the end as the newest.
        if (ui.TextWindow.childCount < 20) {
            a = Instantiate(ui.TextOrig).transform;
            a.SetParent(ui.TextWindow);
        } else {
            a = ui.TextWindow.GetChild(0);
            a.SetParent(ui.transform);
            a.SetParent(ui.TextWindow);
        }
        a.GetChild(0).gameObject.GetComponent<Text>().text = str;
    }
    public void PlayScenes(int s) {
        ui.ButtonWindow.gameObject.SetActive(false);
        // -1 restarts the current scene from its first action, and -2 resumes the last stored
        // return point. -2 needs a non-empty backLink, otherwise indexing at -1 throws.
        if (s == -1) s = oldScene;
        else if (s == -2) {
            int b = backLink.Count - 1;
            scene = GameData.GetScene(backLink[b].Min);
            oldScene = backLink[b].Min;
            // Resumes at the stored action index instead of 0 and pushes no new return point.
            num = backLink[b].Max;
            backLink.RemoveAt(b);
            ui.NameScene.text = "Scene Name:" + scene.Name;
            PlayNextAction();
            return;
        }
        scene = GameData.GetScene(s);
        // The return point is recorded before num and oldScene are overwritten; entering a scene
        // without BackLink drops all stored return points.
        if (scene.BackLink) {
            backLink.Add(new intM(oldScene, num));
        } else backLink = new List<intM>();
        ui.NameScene.text = "Scene Name:" + scene.Name;
        num = 0;
        oldScene = s;
        PlayNextAction();
    }
    private void SetButtonLink(Button button, int link)
    {
        // Pooled buttons keep their old listeners, so these are cleared before the new target is
        // bound.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => PlayScenes(link));
    }
    private void PlayNextAction() {
        // While choice buttons are shown, clicks do not advance; only a button press, through
        // PlayScenes, hides them.
        if (ui.ButtonWindow.gameObject.active) return;
        if (scene.Actions.Count == 0) {
            TextManager("null Scene " + scene.Name);
            return;
        }
        // After the last action, play continues with the scene's own Link.
        if (scene.Actions.Count == num) {
            PlayScenes(scene.Link);
            return;
        }
        if (scene.Actions[num].Link == -1) {
            TextManager(scene.Actions[num].Texts);
        } else {
            List<int> list = new List<int>
                {
                    num
                };
            // Collects the run of linked actions that follows; the first unlinked action ends it.
            for (int a = num + 1; a < scene.Actions.Count; a++) {
                if (scene.Actions[a].Link == -1) break;
                list.Add(a);
            }
            // The return point for a Back link is the action after the link or the group; a jump
            // returns at once, so the new scene keeps its first line.
            if (list.Count == 1) {
                num++;
                PlayScenes(scene.Actions[list[0]].Link);
                return;
            } else {
                ui.ButtonWindow.gameObject.SetActive(true);
                // Reparenting removes the child from ButtonWindow, so i-- keeps taking index 0
                // until the window is empty.
                for (int i = 0; i < ui.ButtonWindow.childCount; i++) {
                    ui.ButtonWindow.GetChild(i).SetParent(ui.ButtonStorage);
                    i--;
                }
                for (int j = 0; j < list.Count; j++) {
                    GameObject g = GetObject("Button");
                    g.transform.SetParent(ui.ButtonWindow);
                    SetButtonLink(g.GetComponent<Button>(), scene.Actions[list[j]].Link);
                    // list holds num, num+1 and so on, so num + j is the same action as list[j].
                    g.transform.GetChild(0).gameObject.GetComponent<Text>().text = scene.Actions[num + j].Texts;
                }
                // With the num++ below, num ends past the group: num 1 with actions 1 and 2 linked
                // gives 3.
                num += list.Count - 1;
            }
        }
        num++;
    }
    void Start() {
        SetExit();
    }
    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            if (!useButton) PlayNextAction();
        }
    }
}
