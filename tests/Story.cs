/*
 * Helpers shared by the tests. NewData copies the shipped Story files into a unique temp folder
 * and points Application.dataPath at it, so each test starts from the same data, and Start builds
 * a Host on that folder. Click fires a button's onClick, runs one frame and fails on any logged
 * error. Labels reads the first Text child of each list row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// GameData and the engine stand-in are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A temp dataPath with the shipped Story data, the example's host on it, and a user's clicks.
/// </summary>
static class Story
{
    public static string NewData()
    {
        // The Guid keeps each call's folder separate.
        string path = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid());
        Directory.CreateDirectory(path + "/Story");
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Story")))
            File.Copy(file, path + "/Story/" + Path.GetFileName(file));
        Application.dataPath = path;
        return path;
    }

    public static Host Start()
    {
        NewData();
        return new Host();
    }

    public static string[] Files()
    {
        // The names are sorted so the tests don't depend on directory order.
        return Directory.GetFiles(Application.dataPath + "/Story/Scenes").Select(Path.GetFileName).OrderBy(x => x).ToArray();
    }

    public static void Click(this Host host, Component button)
    {
        button.GetComponent<Button>().onClick.Invoke();
        host.Frame();
        Assert.Empty(host.Errors);
    }

    public static void Click(this Host host, Transform list, int child)
    {
        host.Click(list.GetChild(child));
    }

    public static string Label(Component item)
    {
        return item.transform.GetChild(0).GetComponent<Text>().text;
    }

    public static string[] Labels(Transform list)
    {
        return Enumerable.Range(0, list.childCount).Select(x => Label(list.GetChild(x))).ToArray();
    }

    public static ActionCaseUi Action(this Host host, int i)
    {
        return host.Editor.ActionWindow.GetChild(i).GetComponent<ActionCaseUi>();
    }

    /// <summary>
    /// Add Scene, then the name typed (and the tag picked) and Save.
    /// </summary>
    public static void NewScene(this Host host, string name, int tag = 0)
    {
        SceneManagerUi ui = host.Editor;
        host.Click(ui.AddSceneButton);
        ui.NameText.text = name;
        host.Click(ui.SwitchTagButton);
        // The tag picker's rows are grandchildren of SwitchTagWindow, and tag is the row index, 0
        // by default.
        host.Click(ui.SwitchTagWindow.GetChild(0).GetChild(0), tag);
        host.Click(ui.SaveButton);
    }
}
