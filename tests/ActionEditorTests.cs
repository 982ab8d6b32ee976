/*
 * Drives the scene editor through a Host as a user would, by clicking buttons and setting texts.
 * It then checks panel order, link, background, role and logic labels, and what a newly built Host
 * shows after a save. Most tests begin with SceneWithActions, which leaves scene A at SceneWindow
 * index 0 and B at index 1. Child indices follow Host's layout: in ActionDeliteWindow, 1 is Yes
 * and 2 is No; in LogicWindow, 1 is Cancel and 2 is Save; in a logic entry, 1 is the Edit button
 * and 2 is Delete.
 */
using System.IO;
using System.Linq;
using GameCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Story;

/// <summary>
/// The scene editor's jobs on action panels, clicked through the example's StoryManager scene.
/// </summary>
public class ActionEditorTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own host from Start.
    /// </summary>
    Host host = Start();
    /// <summary>
    /// Read through host on each use, so after LinksToBAfterARestart replaces host it gives the new
    /// editor.
    /// </summary>
    SceneManagerUi Ui => host.Editor;

    ActionCaseUi Act(int i)
    {
        return host.Action(i);
    }

    string[] Texts()
    {
        // One entry per ActionWindow child, in child order, so it shows the panel order after Up,
        // Down or Delete.
        return Enumerable.Range(0, Ui.ActionWindow.childCount).Select(x => Act(x).Texts.text).ToArray();
    }

    static string Icon(Transform icon)
    {
        // Host puts the Image at child 0 of each icon button and names sprites by asset and key,
        // such as "street evening|rainy". The result is null when no sprite is set.
        return icon.GetChild(0).GetComponent<Image>().sprite?.name;
    }

    /// <summary>
    /// Scenes A and B saved, A open with saved actions of these texts.
    /// </summary>
    void SceneWithActions(params string[] texts)
    {
        Ui.NameText.text = "A";
        host.Click(Ui.SaveButton);
        host.NewScene("B");
        // A was saved first, so it sits at index 0 and this click reopens it.
        host.Click(Ui.SceneWindow, 0);
        foreach (string text in texts)
        {
            host.Click(Ui.AddActionButton);
            // Each new panel is the last child, and the text is typed into it.
            Act(Ui.ActionWindow.childCount - 1).Texts.text = text;
        }
        host.Click(Ui.SaveButton);
    }

    /// <summary>
    /// The labels of B's LinkWindow after a Save and a restart; A is open again after it.
    /// </summary>
    string[] LinksToBAfterARestart()
    {
        host.Click(Ui.SaveButton);
        host = new Host();
        // B is found by its label rather than its index, since the reloaded list order is not
        // taken for granted.
        host.Click(Ui.SceneWindow, System.Array.IndexOf(Labels(Ui.SceneWindow), "[Main]B"));
        string[] links = Labels(Ui.LinkWindow);
        host.Click(Ui.ReturnButton);
        return links;
    }

    [Fact]
    public void AddedActionsKeepTheirTextsAfterARestart()
    {
        // The newline exercises Loader's escaping on save and Unescape on load.
        SceneWithActions("one", "two\nlines");
        Act(0).MeTexts.text = "me";
        host.Click(Ui.SaveButton);
        Host again = new Host();
        Assert.Equal(new[] { "one", "two\nlines" }, Enumerable.Range(0, 2).Select(x => again.Action(x).Texts.text));
        Assert.Equal("me", again.Action(0).MeTexts.text);
    }

    [Fact]
    public void UpAndDeleteKeepWhatIsTypedSinceTheLastSave()
    {
        SceneWithActions("one", "two", "three");
        Act(1).Texts.text = "2";
        Act(2).Texts.text = "3";
        // Up on action 2 swaps it with action 1, and both keep their unsaved texts "2" and "3".
        host.Click(Act(2).UpButton);
        Assert.Equal(new[] { "one", "3", "2" }, Texts());
        Ui.NameText.text = "Intro";
        Act(2).Texts.text = "two";
        host.Click(Act(0).DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        Assert.Equal(new[] { "3", "two" }, Texts());
        Assert.Equal("Intro", Ui.NameText.text);
    }

    [Fact]
    public void UpAndDownSwapWithTheNeighbour()
    {
        SceneWithActions("one", "two");
        // Up on the first panel and Down on the last leave the order unchanged.
        host.Click(Act(0).UpButton);
        host.Click(Act(1).DownButton);
        Assert.Equal(new[] { "one", "two" }, Texts());
        host.Click(Act(0).DownButton);
        Assert.Equal(new[] { "two", "one" }, Texts());
        // The numbers shown follow the new positions, not the old ones.
        Assert.Equal(("0", "1"), (Act(0).Num.text, Act(1).Num.text));
        host.Click(Act(1).UpButton);
        Assert.Equal(new[] { "one", "two" }, Texts());
    }

    [Fact]
    public void DeleteAsksThenRemovesTheAction()
    {
        SceneWithActions("one", "two");
        host.Click(Act(1).DelButton);
        // The question names the action by its index.
        Assert.Equal("Are you sure you want to delete the action 1 ?", Label(Ui.ActionDeliteWindow.transform));
        host.Click(Ui.ActionDeliteWindow.transform, 2);
        Assert.Equal((false, 2), (Ui.ActionDeliteWindow.activeSelf, Ui.ActionWindow.childCount));
        host.Click(Act(0).DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        Assert.Equal(new[] { "two" }, Texts());
    }

    [Fact]
    public void ActionLinkIsPickedListedOnTheTargetAndFollowedByTp()
    {
        SceneWithActions("stay", "go");
        // After LinkButton, a SceneWindow click picks B as the target instead of opening it, so
        // the name stays "A".
        host.Click(Act(1).LinkButton);
        host.Click(Ui.SceneWindow, 1);
        Assert.Equal(("Link:[Main]B", "A"), (Act(1).LinkText.text, Ui.NameText.text));
        host.Click(Act(1).TpButton);
        Assert.Equal("B", Ui.NameText.text);
        // B lists the linking scene with the index of the action that links to it.
        Assert.Equal(new[] { "Link:[Main]A(1)" }, Labels(Ui.LinkWindow));
        host.Click(Ui.ReturnButton);
        host.Click(Act(1).DelLinkButton);
        Assert.Equal("Link:Me", Act(1).LinkText.text);
        host.Click(Act(1).BackButton);
        Assert.Equal("Link:Back", Act(1).LinkText.text);
    }

    [Fact]
    public void BackgroundIsPickedClearedAndShownForTheTimeAndWeather()
    {
        SceneWithActions("one");
        host.Click(Act(0).SetBg);
        Assert.True(Ui.BgWindowMain.activeSelf);
        // Room has only a morning sprite, so after this pick it is expected to show that one while
        // street shows its evening rain sprite.
        host.Click(Ui.BgTimeWindow, 2);
        host.Click(Ui.BgWeatherWindow, 1);
        Assert.Equal(new[] { "street evening|rainy", "room morning" }, new[] { Icon(Ui.BgWindow.GetChild(0)), Icon(Ui.BgWindow.GetChild(1)) });
        host.Click(Ui.BgWindow, 0);
        Assert.Equal((false, "street evening|rainy"), (Ui.BgWindowMain.activeSelf, Icon(Act(0).SetBg.transform)));
        host.Click(Act(0).BgClear);
        Assert.Null(Icon(Act(0).SetBg.transform));
        host.Click(Act(0).SetBg);
        // Child 0 of BgWindowMain is its Close button.
        host.Click(Ui.BgWindowMain.transform, 0);
        Assert.False(Ui.BgWindowMain.activeSelf);
    }

    [Fact]
    public void RoleAndEmotionArePickedFromTheirLists()
    {
        SceneWithActions("one");
        host.Click(Act(0).SetRole.transform);
        Assert.True(Ui.RoleListMain.activeSelf);
        host.Click(Ui.RoleList, 1);
        host.Click(Act(0).SetEmotion.transform);
        host.Click(Ui.EmotionList, 1);
        Assert.Equal((false, false), (Ui.RoleListMain.activeSelf, Ui.EmotionListMain.activeSelf));
        host.Click(Ui.SaveButton);
        // A fresh Host reloads the saved role and emotion indices.
        ActionCaseUi again = new Host().Action(0);
        Assert.Equal(("Friend", "Sad"), (Label(again.SetRole.transform), Label(again.SetEmotion.transform)));
    }

    [Fact]
    public void LogicIsAddedEditedCancelledDeletedAndSaved()
    {
        SceneWithActions("one");
        host.Click(Act(0).AddButton);
        Assert.Equal(GameData.LogicList(), Labels(Ui.LogicButtonsList));
        // Entry 5 is expected to give "C==N" with the defaults "Gold", "==" and "0".
        host.Click(Ui.LogicButtonsList, 5);
        Assert.Equal(new[] { "C==N", "Gold", "==", "0" }, new[] { Label(Ui.LogicWindow.transform.GetChild(0)) }.Concat(Labels(Ui.LogicButtons)));
        host.Click(Ui.LogicButtons, 1);
        host.Click(Ui.LogicButtonsList, 1);
        host.Click(Ui.LogicButtons, 2);
        host.Click(Ui.LogicButtonsList, 2);
        host.Click(Ui.LogicWindow.transform, 2);
        Transform entries = Act(0).Actions;
        Assert.Equal("C==N Gold != 25 ", Label(entries.GetChild(0).GetChild(1)));

        host.Click(entries.GetChild(0).GetChild(1));
        host.Click(Ui.LogicButtons, 2);
        host.Click(Ui.LogicButtonsList, 4);
        // Cancel is expected to leave the entry as it was, with 25.
        host.Click(Ui.LogicWindow.transform, 1);
        Assert.Equal("C==N Gold != 25 ", Label(entries.GetChild(0).GetChild(1)));
        host.Click(entries.GetChild(0).GetChild(1));
        host.Click(Ui.LogicButtons, 2);
        host.Click(Ui.LogicButtonsList, 4);
        host.Click(Ui.LogicWindow.transform, 2);
        host.Click(Act(0).AddButton);
        host.Click(Ui.LogicButtonsList, 2);
        host.Click(Ui.LogicWindow.transform, 2);
        // The new O==O entry is expected to appear before the earlier one.
        Assert.Equal(new[] { "O==O Anna. == Anna. ", "C==N Gold != 30 " }, new[] { Label(entries.GetChild(0).GetChild(1)), Label(entries.GetChild(1).GetChild(1)) });

        // This deletes the O==O entry, so only the edited comparison is saved.
        host.Click(entries.GetChild(0).GetChild(2));
        host.Click(Ui.SaveButton);
        entries = new Host().Action(0).Actions;
        Assert.Equal(1, entries.childCount);
        Assert.Equal("C==N Gold != 30 ", Label(entries.GetChild(0).GetChild(1)));
    }

    [Fact]
    public void MovingAnActionWithABackOrSelfLinkLeavesItsLink()
    {
        SceneWithActions("one", "two");
        host.Click(Act(0).BackButton);
        host.Click(Act(0).DownButton);
        host.Click(Act(0).LinkButton);
        host.Click(Ui.SceneWindow, 0);
        host.Click(Act(0).DownButton);
        // Each link stays with its own action through two moves, so the Back link ends where it
        // began.
        Assert.Equal(("Link:Back", "Link:[Main]A"), (Act(0).LinkText.text, Act(1).LinkText.text));
    }

    [Fact]
    public void TheTargetKeepsItsLinkListWhenTheActionMovesIsClonedIsRenumberedAndGoes()
    {
        SceneWithActions("one", "go");
        host.Click(Act(1).LinkButton);
        host.Click(Ui.SceneWindow, 1);
        // Moving the linking action up renumbers B's entry from A(1) to A(0).
        host.Click(Act(1).UpButton);
        Assert.Equal(new[] { "Link:[Main]A(0)" }, LinksToBAfterARestart());
        host.Click(Ui.CloneButton);
        // The clone A.v is listed on B with its own entry.
        Assert.Equal(new[] { "Link:[Main]A(0)", "Link:[Main]A.v(0)" }, LinksToBAfterARestart());
        host.Click(Act(0).DownButton);
        Assert.Equal(new[] { "Link:[Main]A(1)", "Link:[Main]A.v(0)" }, LinksToBAfterARestart());
        host.Click(Act(0).DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        // Deleting the action above the link renumbers the entry to 0; deleting the linking action
        // itself removes A's entry.
        Assert.Equal(new[] { "Link:[Main]A(0)", "Link:[Main]A.v(0)" }, LinksToBAfterARestart());
        host.Click(Act(0).DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        Assert.Equal(new[] { "Link:[Main]A.v(0)" }, LinksToBAfterARestart());
    }

    [Fact]
    public void BgClearClearsItsOwnAction()
    {
        SceneWithActions("one", "two");
        host.Click(Act(0).SetBg);
        host.Click(Ui.BgWindow, 0);
        host.Click(Act(1).SetBg);
        host.Click(Ui.BgWindow, 1);
        host.Click(Act(0).BgClear);
        Assert.Null(Icon(Act(0).SetBg.transform));
        // BgClear empties only its own panel's icon and leaves the other panel's pick in place.
        Assert.NotNull(Icon(Act(1).SetBg.transform));
    }

    [Fact]
    public void AfterARoleOrBackgroundPickASceneClickOpensTheScene()
    {
        SceneWithActions("one");
        host.Click(Act(0).SetRole.transform);
        host.Click(Ui.RoleList, 1);
        // Once a role is picked, a SceneWindow click opens B instead of setting a link.
        host.Click(Ui.SceneWindow, 1);
        Assert.Equal("B", Ui.NameText.text);
        host.Click(Ui.SceneWindow, 0);
        host.Click(Act(0).SetBg);
        host.Click(Ui.BgWindow, 1);
        host.Click(Ui.SceneWindow, 1);
        Assert.Equal("B", Ui.NameText.text);
        host.Click(Ui.SceneWindow, 0);
        // The action's link is still "Link:Me" after both picks.
        Assert.Equal("Link:Me", Act(0).LinkText.text);
    }

    [Fact]
    public void ParameterListOfAnObjectFollowsItsKind()
    {
        NewData();
        File.AppendAllLines(Application.dataPath + "/Story/Roles.txt", new[] { "Guard", "Cook", "King" });
        // This Host is built after the roles are appended, so the three new roles are loaded.
        Host host = new Host();
        host.Click(host.Editor.AddActionButton);
        host.Click(host.Action(0).AddButton);
        host.Click(host.Editor.LogicButtonsList, 2);
        Transform objectButton = host.Editor.LogicButtons.GetChild(0);
        host.Click(objectButton, 0);
        host.Click(host.Editor.LogicButtonsList, 2);
        host.Click(objectButton, 1);
        host.Click(host.Editor.LogicButtonsList, 4);
        host.Click(objectButton, 2);
        Assert.Equal(new[] { "role", "King", "" }, Labels(objectButton));
        // The test expects "role" and "King" on the first two buttons, a blank third, and an empty
        // list.
        Assert.Equal(0, host.Editor.LogicButtonsList.childCount);
    }

    [Fact]
    public void FunListsTheFunctionNames()
    {
        host.Click(Ui.AddActionButton);
        host.Click(Act(0).AddButton);
        host.Click(Ui.LogicButtonsList, 9);
        Assert.Equal("NewDay", Label(Ui.LogicButtons.GetChild(0)));
        host.Click(Ui.LogicButtons, 0);
        // Entry 9 gives a button whose default is NewDay; clicking it lists the four function
        // names.
        Assert.Equal(new[] { "NewDay", "NextTime", "CollectTax", "RepCount" }, Labels(Ui.LogicButtonsList));
    }
}
