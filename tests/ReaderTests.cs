/*
 * Drives the story reader through a Host. Each test gets a fresh data folder, the constructor
 * builds three scenes and presses Play, and Mouse then runs frames with the mouse pressed and
 * returns the text window's labels. Aside has Link -2 and BackLink set, and the tests expect it to
 * return to the line after the one that jumped to it.
 */
using System.Linq;
using GameCore;
using Xunit;
using static Story;

/// <summary>
/// The reader, opened with the example's Play button and advanced by frames with the mouse pressed.
/// </summary>
public class ReaderTests
{
    readonly Host host = Start();

    /// <summary>
    /// Intro: "Hi", a jump to Aside, "Back home", a choice of Left and Aside. Aside: two lines, then Back.
    /// </summary>
    public ReaderTests()
    {
        SceneCase intro = GameData.GetScene(0), left = GameData.GetScene(GameData.AddScene()), aside = GameData.GetScene(GameData.AddScene());
        intro.Name = "Intro";
        aside.Name = "Aside";
        aside.Link = -2;
        aside.BackLink = true;
        // The adjacent linked lines Left and Aside form one choice group shown as buttons, while
        // the single linked go line jumps straight to Aside.
        intro.Actions.AddRange(new[] { Line("Hi"), Line("go", 2), Line("Back home"), Line("Left", 1), Line("Aside", 2) });
        left.Actions.Add(Line("In left"));
        aside.Actions.AddRange(new[] { Line("Aside one"), Line("Aside two") });
        host.Click(host.Play);
    }

    static ActionCase Line(string text, int link = -1)
    {
        return new ActionCase { Texts = text, Link = link };
    }

    string[] Mouse(int times)
    {
        for (int i = 0; i < times; i++) host.Frame(true);
        Assert.Empty(host.Errors);
        return Labels(host.Reader.TextWindow);
    }

    [Fact]
    public void AJumpPlaysTheLinkedSceneFromItsFirstLineAndBackResumesAfterIt()
    {
        Assert.Equal("Scene Name:Intro", host.Reader.NameScene.text);
        Assert.Equal(new[] { "Hi", "Aside one", "Aside two", "Back home" }, Mouse(3));
    }

    [Fact]
    public void ACopyOfABackSceneAlsoReturns()
    {
        // AddScene given a scene is expected to add a copy and return its index, which becomes the
        // jump target.
        GameData.GetScene(0).Actions[1].Link = GameData.AddScene(GameData.GetScene(2));
        Assert.Equal(new[] { "Hi", "Aside one", "Aside two", "Back home" }, Mouse(3));
    }

    [Fact]
    public void ChoiceButtonsPlayTheirLinksAndBackResumesAfterTheGroup()
    {
        Mouse(4);
        Assert.Equal(new[] { "Left", "Aside" }, Labels(host.Reader.ButtonWindow));
        // While the buttons are up, another frame adds no line, so the window stays at four.
        Assert.Equal(4, Mouse(1).Length);
        host.Click(host.Reader.ButtonWindow, 1);
        Assert.Equal(new[] { "Aside one", "Aside two", "Hi" }, Mouse(2).Skip(4));
    }

    [Fact]
    public void TheWindowKeepsTwentyLinesAnEmptySceneSaysSoAndExitCloses()
    {
        GameData.GetScene(0).Actions.RemoveRange(1, 4);
        Assert.Equal(20, Mouse(30).Length);
        GameData.GetScene(0).Actions.Clear();
        host.Click(host.Play);
        Assert.Equal("null Scene Intro", Mouse(0).Last());
        host.Click(host.Reader.Exit);
        Assert.False(host.Reader.gameObject.activeSelf);
    }
}
