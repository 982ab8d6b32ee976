/*
 * On a first start the editor shows one unsaved New Scene; once it is saved as Intro, a new Host
 * on the same folder opens Intro without errors.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsANewSceneThenTheSavedOne()
    {
        Host host = Story.Start();
        Assert.Equal("New Scene", host.Editor.NameText.text);
        Assert.Equal(new[] { "[Main]New Scene" }, Story.Labels(host.Editor.SceneWindow));
        host.Editor.NameText.text = "Intro";
        host.Click(host.Editor.SaveButton);

        host = new Host();
        Assert.Empty(host.Errors);
        Assert.Equal("Intro", host.Editor.NameText.text);
        Assert.Equal(new[] { "[Main]Intro" }, Story.Labels(host.Editor.SceneWindow));
    }
}
