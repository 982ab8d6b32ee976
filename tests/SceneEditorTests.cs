/*
 * Clicks through the scene editor's UI on a fresh data folder per test. Each test checks the scene
 * list labels, the files on disk and what a restart reloads. Host.Click fires a button's onClick
 * and runs one frame, and list rows are picked by child index. Most tests build on TwoScenes,
 * which saves A with the default [Main] tag, then adds and saves B as [Side] and leaves B open.
 */
using Xunit;
using static Story;

/// <summary>
/// The scene editor's jobs on scenes, clicked through the example's StoryManager scene.
/// </summary>
public class SceneEditorTests
{
    readonly Host host = Start();
    SceneManagerUi Ui => host.Editor;

    /// <summary>
    /// Scenes A [Main] and B [Side] saved, B open.
    /// </summary>
    void TwoScenes()
    {
        Ui.NameText.text = "A";
        host.Click(Ui.SaveButton);
        host.NewScene("B", 1);
    }

    /// <summary>
    /// The text of the first action of the listed scene at this place, after a restart.
    /// </summary>
    static string FirstTextAfterARestart(int scene)
    {
        Host again = new Host();
        // A new Host reloads from the same dataPath, so this reads what was saved, not the open
        // editor's state.
        again.Click(again.Editor.SceneWindow, scene);
        return again.Action(0).Texts.text;
    }

    [Fact]
    public void ListShowsEverySceneAndFilterShowsOneTag()
    {
        TwoScenes();
        Assert.Equal(new[] { "[Main]A", "[Side]B" }, Labels(Ui.SceneWindow));
        // The open scene's row takes OpenColor[1] and the other rows take OpenColor[0].
        Assert.Equal(Ui.OpenColor[1], Ui.SceneWindow.GetChild(0).GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(Ui.OpenColor[0], Ui.SceneWindow.GetChild(1).GetComponent<UnityEngine.UI.Image>().color);
        host.Click(Ui.SwitchTagFilterButton);
        // The tag picker's rows sit under its first child's first child, and row 1 is [Side].
        host.Click(Ui.SwitchTagFilterWindow.GetChild(0).GetChild(0), 1);
        Assert.Equal(new[] { "[Side]B" }, Labels(Ui.SceneWindow));
        Assert.Equal("[Side]", Ui.TagFilterText.text);
        host.Click(Ui.DelTagFilterButton);
        Assert.Equal(new[] { "[Main]A", "[Side]B" }, Labels(Ui.SceneWindow));
    }

    [Fact]
    public void AddSceneSavesTheCurrentOneAndOpensANewScene()
    {
        Ui.NameText.text = "A";
        host.Click(Ui.AddSceneButton);
        Assert.Equal("New Scene", Ui.NameText.text);
        Assert.Equal(new[] { "[Main]A", "[Main]New Scene" }, Labels(Ui.SceneWindow));
        Assert.Equal(new[] { "[Main]A.txt" }, Files());
    }

    [Fact]
    public void SaveKeepsNameAndTagAndRefusesADuplicate()
    {
        TwoScenes();
        Assert.Equal(new[] { "[Main]A.txt", "[Side]B.txt" }, Files());
        // A second [Main] scene named A collides with A's file, so the warning shows and no file
        // is written.
        host.NewScene("A");
        Assert.True(Ui.WarningSave.activeSelf);
        Assert.Equal(new[] { "[Main]A.txt", "[Side]B.txt" }, Files());
        // Button 1 of the warning closes it, and a restart shows the list unchanged, without the
        // duplicate.
        host.Click(Ui.WarningSave.transform, 1);
        Assert.False(Ui.WarningSave.activeSelf);
        Assert.Equal(new[] { "[Main]A", "[Side]B" }, Labels(new Host().Editor.SceneWindow));
    }

    [Fact]
    public void OpenFromTheListAndReturn()
    {
        TwoScenes();
        host.Click(Ui.SceneWindow, 0);
        Assert.Equal(("A", "[Main]"), (Ui.NameText.text, Ui.TagText.text));
        host.Click(Ui.ReturnButton);
        Assert.Equal(("B", "[Side]"), (Ui.NameText.text, Ui.TagText.text));
    }

    [Fact]
    public void CloneOpensASavedCopyWithTheActions()
    {
        Ui.NameText.text = "A";
        host.Click(Ui.AddActionButton);
        host.Action(0).Texts.text = "hi";
        host.Click(Ui.SaveButton);
        host.Action(0).Texts.text = "hey";
        // Clone saves the edited copy as A.v with the unsaved text hey, while A keeps its saved
        // hi.
        host.Click(Ui.CloneButton);
        Assert.Equal("A.v", Ui.NameText.text);
        Assert.Equal("hey", host.Action(0).Texts.text);
        Assert.Equal(new[] { "[Main]A", "[Main]A.v" }, Labels(Ui.SceneWindow));
        Assert.Equal(new[] { "[Main]A.txt", "[Main]A.v.txt" }, Files());
        host.Click(Ui.ReturnButton);
        Assert.Equal(("A", "hi"), (Ui.NameText.text, host.Action(0).Texts.text));
        // A second copy of A is named A.v too: the warning shows, and the first copy's file stays.
        host.Click(Ui.CloneButton);
        Assert.True(Ui.WarningSave.activeSelf);
        Assert.Equal("hey", FirstTextAfterARestart(1));
    }

    [Fact]
    public void DeleteAsksThenRemovesTheSceneAndItsFile()
    {
        TwoScenes();
        host.Click(Ui.DelButton);
        Assert.Equal("Are you sure you want to delete the Scene [Side]B ?", Label(Ui.ActionDeliteWindow.transform));
        // Dialog child 2 cancels and child 1 confirms, and the first child holds the question
        // label.
        host.Click(Ui.ActionDeliteWindow.transform, 2);
        Assert.False(Ui.ActionDeliteWindow.activeSelf);
        Assert.Equal(2, Ui.SceneWindow.childCount);
        // After B is deleted, the editor opens A. Deleting the last scene leaves one fresh,
        // unsaved New Scene in the list.
        host.Click(Ui.DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        Assert.Equal("A", Ui.NameText.text);
        Assert.Equal(new[] { "[Main]A.txt" }, Files());
        host.Click(Ui.DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        Assert.Equal(new[] { "[Main]New Scene" }, Labels(Ui.SceneWindow));
        Assert.Empty(Files());
    }

    [Fact]
    public void ReturnAfterADeleteOpensTheShiftedPreviousScene()
    {
        TwoScenes();
        host.NewScene("C");
        host.Click(Ui.SceneWindow, 0);
        host.Click(Ui.DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        // Deleting A shifts B and C down one place, and Return still opens C, the scene that was
        // open before A.
        host.Click(Ui.ReturnButton);
        Assert.Equal("C", Ui.NameText.text);
        Assert.Equal(new[] { "[Side]B", "[Main]C" }, Labels(Ui.SceneWindow));
        // C opened from itself: once C goes, Return has nothing to open.
        host.Click(Ui.SceneWindow, 1);
        host.Click(Ui.DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        host.Click(Ui.ReturnButton);
        Assert.Equal(new[] { "[Side]B" }, Labels(Ui.SceneWindow));
    }

    [Fact]
    public void ASecondNewSceneDeletedOrNamedLeavesTheFirstOnesFile()
    {
        host.Click(Ui.AddActionButton);
        host.Action(0).Texts.text = "First draft.";
        host.Click(Ui.AddSceneButton);
        // The second New Scene was never saved, so deleting it leaves the first one's file.
        host.Click(Ui.DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        Assert.Equal(new[] { "[Main]New Scene.txt" }, Files());
        // Naming the new scene Forest must not overwrite the first New Scene's file, which still
        // holds its draft after a restart.
        host.NewScene("Forest");
        Assert.Equal("First draft.", FirstTextAfterARestart(1));
    }

    [Fact]
    public void SceneLinkIsPickedFromTheListAndListedOnTheTarget()
    {
        TwoScenes();
        host.Click(Ui.Link);
        Assert.True(Ui.LinkMessage.activeSelf);
        host.Click(Ui.Link);
        Assert.False(Ui.LinkMessage.activeSelf);
        // While the link message is up, a list click sets B's link to A instead of opening A.
        host.Click(Ui.Link);
        host.Click(Ui.SceneWindow, 0);
        Assert.Equal(("Link:[Main]A", "B"), (Ui.LinkText.text, Ui.NameText.text));
        Assert.False(Ui.LinkMessage.activeSelf);
        host.Click(Ui.DelLink);
        Assert.Equal("Link:Me", Ui.LinkText.text);
        host.Click(Ui.BackLink);
        Assert.Equal("Link:Back", Ui.LinkText.text);
        // Once B links to A, clicking A opens it, and A's link list names B; clicking that entry
        // goes back to B.
        host.Click(Ui.Link);
        host.Click(Ui.SceneWindow, 0);
        host.Click(Ui.SceneWindow, 0);
        Assert.Equal(new[] { "Link:[Side]B(-1)" }, Labels(Ui.LinkWindow));
        host.Click(Ui.LinkWindow, 0);
        Assert.Equal("B", Ui.NameText.text);
    }

    [Fact]
    public void DeletingASceneKeepsTheOtherLinksOnTheirScenes()
    {
        TwoScenes();
        host.NewScene("C");
        // C is linked to B and A to C, then B is deleted. A's link must follow C as it shifts from
        // index 2 to 1, and C's link to the removed B falls back to Me, also after a restart.
        host.Click(Ui.Link);
        host.Click(Ui.SceneWindow, 1);
        host.Click(Ui.SceneWindow, 0);
        host.Click(Ui.Link);
        host.Click(Ui.SceneWindow, 2);
        host.Click(Ui.SceneWindow, 1);
        host.Click(Ui.DelButton);
        host.Click(Ui.ActionDeliteWindow.transform, 1);
        Assert.Equal(("A", "Link:[Main]C"), (Ui.NameText.text, Ui.LinkText.text));
        host.Click(Ui.SceneWindow, 1);
        Assert.Equal(("C", "Link:Me"), (Ui.NameText.text, Ui.LinkText.text));
        Assert.Equal("Link:[Main]C", new Host().Editor.LinkText.text);
    }
}
