/*
 * Round-trips scenes through GameData's save and load on a fresh temp data folder from
 * Story.NewData. Start connects two characters and then calls GameData.Start, which reloads the
 * saved scenes. Dump flattens each scene's fields, links, actions and nested logic cases into one
 * string, so the states before and after a reload compare as text. The tests pin file names as
 * [Tag]Name.txt, link indices that survive a rename, and when deletion removes a file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameCore;
using UnityEngine;
using Xunit;

public class LoaderTests
{
    static void Start(bool editor = true)
    {
        GameData.ConnectCharters(new List<CharterData> { new CharterData { Name = "Anna" }, new CharterData { Name = "Boris" } });
        GameData.Start(editor);
    }

    static LogicAction Logic(string name, params LogicActionCase[] cases)
    {
        // The logic type is passed as the index of its name in GameData.LogicList, so an unknown
        // name would pass -1.
        var logic = new LogicAction(System.Array.IndexOf(GameData.LogicList(), name));
        logic.Nums.AddRange(cases);
        return logic;
    }

    static LogicActionCase Case(string mood, params int[] num)
    {
        return new LogicActionCase(mood, 0) { Num = num.ToList() };
    }

    static string Dump(SceneCase s)
    {
        // A null MeTexts is written as the text null, which keeps it apart from an empty string in
        // the comparison.
        return string.Join("|", s.Name, s.Tag, s.Link, s.BackLink, string.Join(",", s.Links.Select(x => x.Id + ":" + x.Action)),
            string.Join(";", s.Actions.Select(a => string.Join(",", a.Texts, a.MeTexts ?? "null", a.Link, a.Bg, a.Role, a.Emotion,
                string.Join("/", a.Logic.Select(l => l.Mood + ":" + string.Join(" ", l.Nums.Select(n => n.Mood + "=" + string.Join(".", n.Num)))))))));
    }

    /// <summary>
    /// On new data, Intro (scene 0) with its link to Forest (scene 1), listed on Forest.
    /// </summary>
    static (SceneCase, SceneCase) IntroLinkedToForest()
    {
        Story.NewData();
        Start();
        SceneCase intro = GameData.GetScene(GameData.AddScene()), forest = GameData.GetScene(GameData.AddScene());
        intro.Name = "Intro";
        forest.Name = "Forest";
        intro.Link = 1;
        forest.AddLink(0, -1);
        return (intro, forest);
    }

    [Fact]
    public void SavedStoryComesBackAfterARestart()
    {
        (SceneCase intro, SceneCase forest) = IntroLinkedToForest();
        forest.Tag = 1;
        forest.AddLink(0, 1);
        intro.BackLink = true;
        // The carriage return, tab, literal backslash-n and equals sign check that such text comes
        // back unchanged after a save and reload.
        intro.Actions.Add(new ActionCase { Texts = "Hello\r\n\tworld \\n=", Link = -2, Bg = 1, Role = 1, Emotion = 1 });
        intro.Actions.Add(new ActionCase { Texts = "", MeTexts = "me", Link = 1 });
        intro.Actions[0].Logic.Add(Logic("C==N", Case("counters", 0), Case("==", 1), Case("i", -25)));
        intro.Actions[1].Logic.Add(Logic("O==O", Case("tayp", 0, 1, 0), Case("==", 2), Case("tayp", 2, 1, 0)));
        intro.Actions[1].Logic.Add(Logic("Fun", Case("fun", 2)));
        string[] before = { Dump(intro), Dump(forest) };
        GameData.SaveScene(0);
        GameData.SaveScene(1);

        // Start is expected to return 2, one for each saved scene file.
        Assert.Equal(2, GameData.Start(true));
        Assert.Equal(before, new[] { Dump(GameData.GetScene(0)), Dump(GameData.GetScene(1)) });
        Assert.Equal(new[] { "[Main]Intro.txt", "[Side]Forest.txt" }, Story.Files());
    }

    [Fact]
    public void RenameKeepsLinksAndDeleteRemovesTheFile()
    {
        (SceneCase intro, SceneCase forest) = IntroLinkedToForest();
        forest.Actions.Add(new ActionCase { Link = 0 });
        intro.AddLink(1, 0);
        GameData.SaveScene(0);
        GameData.SaveScene(1);
        forest.Name = "Woods";
        forest.Tag = 3;
        // Saving under a new name and tag 3 should replace the earlier Forest file, leaving no
        // file under the old name.
        GameData.SaveScene(1);

        Start();
        Assert.Equal(new[] { "[Main]Intro.txt", "[Place]Woods.txt" }, Story.Files());
        intro = GameData.GetScene(0);
        SceneCase woods = GameData.GetScene(1);
        Assert.Equal((1, 0, 1, 0), (intro.Link, woods.Links[0].Id, intro.Links[0].Id, woods.Actions[0].Link));

        // A scene that was never saved removes nothing.
        GameData.AddScene();
        // Both deletes return 0 here: scene 2 was never saved, and deleting scene 1 takes
        // [Place]Woods.txt off the disk.
        Assert.Equal(0, GameData.DeliteScene(2));
        Assert.Equal(0, GameData.DeliteScene(1));
        Assert.Equal(new[] { "[Main]Intro.txt" }, Story.Files());
    }

    [Fact]
    public void OutsideTheEditorScenesAreNotDeleted()
    {
        Story.NewData();
        Start();
        GameData.AddScene();
        GameData.SaveScene(0);
        Start(false);
        // Outside the editor the loaded scene's OrigTag reads -1, and DeliteScene leaves its one
        // file in place.
        Assert.Equal(-1, GameData.GetScene(0).OrigTag);
        Assert.Equal(0, GameData.DeliteScene(0));
        Assert.Single(Story.Files());
    }
}
