/*
 * Keeps the story in text files and rebuilds it from them. LoadScenes reads each file through
 * ReadScene and registers the whole list with GameData before turning stored link names into ids,
 * because a name can point at a scene later in the list. SaveScene writes a scene through
 * WriteScene, Pair and Words, whose escaping and word forms are undone by Unescape and
 * GameData.WordConverter on the way back in. On a rename, SaveScene also saves every scene the
 * renamed one is linked with, so that their own link lines carry the new name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameCore;
using UnityEngine;

namespace FileLoader
{
    /// <summary>
    /// Reads and writes the story as plain text under Application.dataPath/Story: Roles.txt (a name a
    /// line), Approvals.txt and Counters.txt (a name, a space and its value or type a line), and one file
    /// per scene in Scenes/. A scene file holds "Key=value" lines, an Action line opening each action;
    /// links are stored as GameData.SceneConverter names and logic as the words of its lists.
    /// </summary>
    static class Loader
    {
        /// <summary>
        /// Both paths are rebuilt on each use, so a change to Application.dataPath applies to the
        /// next read or write.
        /// </summary>
        static string Story => Application.dataPath + "/Story";
        static string Scenes => Story + "/Scenes";

        public static List<string> LoadRoles()
        {
            // Lines that are blank or only whitespace are dropped, and the rest are kept
            // untrimmed.
            return Lines("Roles.txt").ToList();
        }

        public static List<Approval> LoadApprovals()
        {
            // The line is split at its last space, so a name may contain spaces: "Met the king
            // true" gives the name "Met the king" and true. A line without a space throws in Head,
            // and bool.Parse throws on anything but true or false.
            return Lines("Approvals.txt").Select(x => new Approval(Head(x), bool.Parse(Tail(x)))).ToList();
        }

        public static List<Counter> LoadCounters()
        {
            // The text after the last space is passed on unparsed, as a string.
            return Lines("Counters.txt").Select(x => new Counter(Head(x), Tail(x))).ToList();
        }

        /// <summary>
        /// Loads every scene file in file-name order, then resolves the links that wait in HardLink.
        /// </summary>
        public static void LoadScenes(bool editor)
        {
            // Creating the folder first means a new story loads as zero scenes, instead of
            // GetFiles throwing DirectoryNotFoundException.
            Directory.CreateDirectory(Scenes);
            // Ordinal order makes the list order depend on neither the file system's enumeration
            // order nor the current culture.
            List<SceneCase> scenes = Directory.GetFiles(Scenes).OrderBy(x => x, StringComparer.Ordinal)
                .Select(x => ReadScene(x, editor)).ToList();
            GameData.SetScenes(scenes);
            foreach (SceneCase scene in scenes)
            {
                // This runs only after SetScenes, so that names of scenes loaded later in the list
                // also resolve.
                scene.Link = GameData.SceneConverter(scene.HardLink);
                foreach (ActionCase action in scene.Actions) action.Link = GameData.SceneConverter(action.HardLink);
                foreach (StoryLinkCase link in scene.Links) link.Id = GameData.SceneConverter(link.HardLink);
                // The value is true when the scene's own link or the link of any of its actions
                // resolved to -2.
                scene.BackLink = scene.Link == -2 || scene.Actions.Any(x => x.Link == -2);
            }
        }

        /// <summary>
        /// A renamed scene's old file goes, and the scenes that hold its name in their links or Links
        /// are written again.
        /// </summary>
        public static void SaveScene(SceneCase scene)
        {
            // A change of either the name or the tag moves the file, since both are part of its
            // file name.
            bool renamed = scene.Name != scene.OrigName || scene.Tag != scene.OrigTag;
            // This runs before OrigName and OrigTag are updated, so DeliteScene still counts this
            // scene as one owner of the old file. The file goes only when no other scene shares
            // that identity.
            if (renamed) DeliteScene(GameData.GetTag(scene.OrigTag) + scene.OrigName);
            // Updating the saved identity before the recursive saves below keeps the recursion
            // finite. A linked scene that links back finds this scene no longer renamed and stops
            // after writing.
            scene.OrigName = scene.Name;
            scene.OrigTag = scene.Tag;
            File.WriteAllLines(FileName(GameData.GetTag(scene.Tag) + scene.Name), WriteScene(scene));
            if (!renamed) return;
            // Gathers this scene's From entries, its action targets and its own link. Ids of -1 or
            // lower are skipped, and Distinct saves each scene once. For example, From ids {3},
            // action links {3, -2} and Link -1 lead to one save, of scene 3.
            IEnumerable<int> linked = scene.Links.Select(x => x.Id)
                .Concat(scene.Actions.Select(x => x.Link)).Append(scene.Link);
            foreach (int id in linked.Where(x => x > -1).Distinct()) SaveScene(GameData.GetScene(id));
        }

        /// <summary>
        /// The file stays while another scene in the list still has it as its saved identity.
        /// </summary>
        public static void DeliteScene(string name)
        {
            // Counts the scenes whose saved identity, the tag prefix plus OrigName, equals the
            // given name.
            int owners = GameData.GetScenes(-1).Select(GameData.GetScene)
                .Count(x => GameData.GetTag(x.OrigTag) + x.OrigName == name);
            if (owners > 1) return;
            File.Delete(FileName(name));
        }

        static string FileName(string name)
        {
            return Scenes + "/" + name + ".txt";
        }

        static IEnumerable<string> Lines(string file)
        {
            // File.ReadAllLines throws FileNotFoundException when the file is absent.
            return File.ReadAllLines(Story + "/" + file).Where(x => x.Trim() != "");
        }

        static string Head(string line)
        {
            return line.Substring(0, line.LastIndexOf(' '));
        }

        static string Tail(string line)
        {
            return line.Substring(line.LastIndexOf(' ') + 1);
        }

        static IEnumerable<string> WriteScene(SceneCase scene)
        {
            yield return Pair("Name", scene.Name);
            yield return Pair("Tag", scene.Tag.ToString());
            // The scene's Link line must come before the first Action line: ReadScene decides by
            // position whether a Link line belongs to the scene or to the current action.
            yield return Pair("Link", GameData.SceneConverter(scene.Link));
            foreach (StoryLinkCase link in scene.Links)
                yield return Pair("From", link.Action.ToString(), GameData.SceneConverter(link.Id));
            foreach (ActionCase action in scene.Actions)
            {
                // A bare key with no "=": on reading it opens a new ActionCase that the following
                // lines fill in.
                yield return "Action";
                // A null text is written as the key alone and reads back as null, so null survives
                // a round trip.
                yield return Pair("Texts", action.Texts);
                yield return Pair("MeTexts", action.MeTexts);
                yield return Pair("Link", GameData.SceneConverter(action.Link));
                yield return Pair("Bg", action.Bg.ToString());
                yield return Pair("Role", action.Role.ToString());
                yield return Pair("Emotion", action.Emotion.ToString());
                foreach (LogicAction logic in action.Logic)
                {
                    // The logic is stored by its name in LogicList. On reading, Array.IndexOf
                    // turns the name back into an index, and a name missing from the list gives
                    // -1.
                    yield return Pair("Logic", GameData.LogicList()[logic.Mood]);
                    foreach (LogicActionCase logicCase in logic.Nums) yield return Pair("Case", Words(logicCase).ToArray());
                }
            }
        }

        /// <summary>
        /// The strings that GameData.WordConverter reads back: the case's Mood, then a word for each number.
        /// </summary>
        static IEnumerable<string> Words(LogicActionCase logicCase)
        {
            // tayp and gtayp read num[0] as an index into GetWords(Mood) and num[1] as a word of
            // that kind. Only tayp also reads num[2], from the kind's "Parametr" list. A Num that
            // is too short throws ArgumentOutOfRangeException.
            List<int> num = logicCase.Num;
            yield return logicCase.Mood;
            switch (logicCase.Mood)
            {
                case "tayp":
                case "gtayp":
                    string tayp = GameData.GetWords(logicCase.Mood)[num[0]];
                    yield return tayp;
                    yield return GameData.GetWord(tayp, num[1]);
                    if (logicCase.Mood == "tayp") yield return GameData.GetWord(tayp + "Parametr", num[2]);
                    break;
                case "i":
                    // For "i" the number itself is written, not a word.
                    yield return num[0].ToString();
                    break;
                default:
                    yield return GameData.GetWord(logicCase.Mood, num[0]);
                    break;
            }
        }

        static SceneCase ReadScene(string file, bool editor)
        {
            var scene = new SceneCase(null);
            ActionCase action = null;
            LogicAction logic = null;
            foreach (string line in File.ReadAllLines(file))
            {
                // The split is at the first "=", so values may contain "=" but keys cannot.
                int split = line.IndexOf('=');
                string key = split < 0 ? line : line.Substring(0, split);
                // Raw tabs are split before unescaping, so a tab inside a text, written as
                // backslash-t, stays within one value. A line with no "=" gets a single null
                // value.
                string[] values = split < 0 ? new string[] { null } : line.Substring(split + 1).Split('\t').Select(Unescape).ToArray();
                string value = values[0];
                // Keys the switch does not name are skipped without error.
                switch (key)
                {
                    case "Name": scene.Name = value; break;
                    case "Tag": scene.Tag = int.Parse(value); break;
                    case "Link":
                        if (action == null) scene.HardLink = value;
                        else action.HardLink = value;
                        break;
                    case "From": scene.Links.Add(new StoryLinkCase(values[1]) { Action = int.Parse(value) }); break;
                    case "Action":
                        action = new ActionCase();
                        scene.Actions.Add(action);
                        break;
                    // These action keys need an earlier Action line; otherwise action is null and
                    // a NullReferenceException follows.
                    case "Texts": action.Texts = value; break;
                    case "MeTexts": action.MeTexts = value; break;
                    case "Bg": action.Bg = int.Parse(value); break;
                    case "Role": action.Role = int.Parse(value); break;
                    case "Emotion": action.Emotion = int.Parse(value); break;
                    case "Logic":
                        logic = new LogicAction(Array.IndexOf(GameData.LogicList(), value));
                        action.Logic.Add(logic);
                        break;
                    case "Case":
                        // The whole word list, Mood included, goes to WordConverter, matching what
                        // Words wrote. A Case line before any Logic line finds logic null and
                        // throws.
                        logic.Nums.Add(new LogicActionCase(value, 0) { Num = GameData.WordConverter(values.ToList()) });
                        break;
                }
            }
            // The saved identity is taken from the file, so a later SaveScene treats an unchanged
            // scene as not renamed.
            scene.OrigName = scene.Name;
            // In the editor the saved tag is the file's; otherwise it is -1.
            scene.OrigTag = editor ? scene.Tag : -1;
            return scene;
        }

        /// <summary>
        /// "Key=value\tvalue..." with each value escaped; a null value is written as the key alone.
        /// </summary>
        static string Pair(string key, params string[] values)
        {
            // Any values after a null first value are dropped. For example, Pair("Link", null)
            // yields just "Link".
            if (values[0] == null) return key;
            // Backslashes are doubled first, so the escapes added after them are not doubled
            // again: a text "a", newline, "b" becomes a, backslash, n, b.
            return key + "=" + string.Join("\t", values.Select(x => x.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t")));
        }

        static string Unescape(string value)
        {
            var result = new System.Text.StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                // A backslash followed by n, r or t decodes to that control character, and
                // followed by anything else keeps that character, so a doubled backslash gives
                // one. A lone trailing backslash is kept as it is.
                if (c == '\\' && ++i < value.Length)
                    c = value[i] == 'n' ? '\n' : value[i] == 'r' ? '\r' : value[i] == 't' ? '\t' : value[i];
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
