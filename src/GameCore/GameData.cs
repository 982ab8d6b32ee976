/*
 * Holds the shared static state for the story system and answers lookups on it. Callers pass
 * character and background assets in through ConnectCharters and ConnectBg. Start then builds the
 * operator, role and emotion lists, calls FileLoader.Loader.LoadScenes and returns the scene
 * count. GetWords and GetWord map a category string to option labels and back by index, and
 * WordConverter uses them to turn label tuples into index lists. The Bg region keeps the current
 * time and weather indices and picks a background variant from them. The scene region edits the
 * scene list and keeps index links consistent when a scene is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    static class GameData
    {
        #region GameVariable
        /// <summary>
        /// CreateRoles fills both approvals and counters; GetWords and GetWord read their Name
        /// fields by index.
        /// </summary>
        static List<Approval> approvals;
        static List<Counter> counters;

        //Scenes Core
        static List<SceneCase> scenes;
        /// <summary>
        /// Labels for the "fun" category; GetWords returns a fresh copy and GetWord indexes the
        /// array directly.
        /// </summary>
        static string[] FuncList = new string[] { "NewDay", "NextTime", "CollectTax", "RepCount" };

        //charter List
        static List<CharterData> chartersList;

        /// <summary>
        /// Tag names indexed by SceneCase.Tag; GetTag wraps them in brackets, so tag 0 reads
        /// "[Main]".
        /// </summary>
        static string[] tag = new string[]{
            "Main",
            "Side",
            "Event",
            "Place",
            "QEvent",
        };
        /// <summary>
        /// ConnectBg sets both lists. GetBg treats index 0 of BgWeather as no weather.
        /// </summary>
        static List<string> BgTime;
        static List<string> BgWeather;
        //Bg
        static List<BgCase> Bg;
        /// <summary>
        /// Current indices into BgTime and BgWeather. Both start at 0, so before any setter runs
        /// GetBg looks for the first time name with no weather suffix.
        /// </summary>
        static int ActualBgTime;
        static int ActualBgWeather;

        //LogicList
        static string[] logicFun = new string[]{
            "SetRoleC",
            "SetRoleR",

            "O==O",
            "O==N",
            "C==O",
            "C==N",

            "Bool",

            "CallActor",
            "ClearActor",
            "Fun",
        };
        /// <summary>
        /// Operator symbols built by CreateLogicChars; the "==" category hands out this list
        /// itself.
        /// </summary>
        static List<string> logicChars;

        /// <summary>
        /// One slot per role name, filled by SetRole; every slot starts as null.
        /// </summary>
        static List<CharterData> chartersRole;
        static List<string> actorsRole;
        static List<string> emotions;

        #endregion

        public static string[] LogicList() { return logicFun; }

        #region UI Works
        /// <summary>
        /// str[0] picks the category and the remaining entries are labels, each turned into its
        /// index in the matching word list. For "tayp" the second label is looked up in the list
        /// named by the first result, and the third in that name plus "Parametr". For example
        /// {"tayp","counters",name,x} gives 5, then the counter's index, then 0, because
        /// "countersParametr" has no case in GetWords and yields an empty list. "i" parses str[1]
        /// as an integer and throws on non-numeric text. "gtayp" resolves two levels, and any other
        /// category resolves one label.
        /// </summary>
        public static List<int> WordConverter(List<string> str)
        {
            List<int> result = new List<int>();
            switch (str[0])
            {
                case "tayp":
                    List<string> tayp = GetWords("tayp");
                    result.Add(WordId(tayp, str[1]));
                    result.Add(WordId(GetWords(tayp[result[0]]), str[2]));
                    result.Add(WordId(GetWords(tayp[result[0]] + "Parametr"), str[3]));
                    break;
                case "gtayp":
                    List<string> gtayp = GetWords("gtayp");
                    result.Add(WordId(gtayp, str[1]));
                    result.Add(WordId(GetWords(gtayp[result[0]]), str[2]));
                    break;
                case "i":
                    result.Add(Int32.Parse(str[1]));
                    break;
                default:
                    result.Add(WordId(GetWords(str[0]), str[1]));
                    break;
            }
            return result;
        }

        /// <summary>
        /// A label that is not found maps to 0, so an unknown label cannot be told apart from the
        /// first entry; with duplicates the first match wins.
        /// </summary>
        internal static int WordId(List<string> words, string str)
        {
            int num = words.FindIndex(x => x == str);
            if (num == -1) return 0;
            return num;
        }

        /// <summary>
        /// Inverse of GetWords for one index: category plus position gives the label. The parametr
        /// categories and "item" return empty strings, and an unknown category is logged and gives
        /// "". Out-of-range ids throw from the list or array indexer.
        /// </summary>
        public static string GetWord(string str, int id)
        {
            switch (str)
            {
                case "charterParametr":
                    return "";
                    
                case "parametrParametr":
                    return "";
                    
                case "itemParametr":
                    return "";
                    
                case "==":
                    return logicChars[id];
                    
                case "parametr":
                    return "";
                    
                case "charter":
                    return chartersList[id].Name;
                    
                case "item":
                    return "";
                    
                case "role":
                    return actorsRole[id];
                    
                case "approvals":
                    return approvals[id].Name;
                    
                case "counters":
                    return counters[id].Name;
                    
                case "TimeBg":
                    return BgTime[id];
                          
                case "Weather":
                    return BgWeather[id];
                    
                case "bs":
                    // Same labels in the same order as the matching GetWords cases, so an index
                    // produced by WordConverter maps back to its label here.
                    string[] s0 = { "Set", "Equail" };
                    return s0[id];
                    
                case "b":
                    string[] s1 = { "false", "true" };
                    return s1[id];
                case "fun":
                    return FuncList[id];
                case "i":
                    string[] s2 = { "+100", "+50", "+25", "+10", "+5", "+1", "-100", "-50", "-25", "-10", "-5", "-1" };
                    return s2[id];
                    
            }
            Debug.Log(str);
            return "";
        }

        /// <summary>
        /// Builds the option labels for a category. "==", "role", "TimeBg" and "Weather" return the
        /// stored list itself, so a caller that changes it changes GameData state; the other
        /// categories return a new list. Categories with no case are logged and, like the parametr
        /// and item cases, give an empty list.
        /// </summary>
        public static List<string> GetWords(string str)
        {
            List<string> words = new List<string>();
            switch (str)
            {
                case "charterParametr":
                    break;
                case "parametrParametr":
                    break;
                case "itemParametr":
                    break;
                case "==":
                    return logicChars;
                case "parametr":
                    break;
                case "charter":
                    for (int i = 0; i < chartersList.Count; i++) words.Add(chartersList[i].Name);
                    break;
                case "item":
                    break;
                case "role":
                    return actorsRole;
                case "tayp":
                    // Order matters: WordConverter uses the index in this list to choose the next
                    // category, so "approvals" is 4 here but 3 in the gtayp list.
                    string[] w0 = { "charter", "item", "role", "parametr", "approvals", "counters" };
                    words = new List<string>(w0);
                    break;
                case "gtayp":
                    string[] w1 = { "charter", "item", "role", "approvals", "counters" };
                    words = new List<string>(w1);
                    break;
                case "approvals":
                    for (int i = 0; i < approvals.Count; i++) words.Add(approvals[i].Name);
                    break;
                case "counters":
                    for (int i = 0; i < counters.Count; i++) words.Add(counters[i].Name);
                    break;
                case "TimeBg":
                    return BgTime;
                case "Weather":
                    return BgWeather;
                case "bs":
                    string[] w2 = { "Set", "Equail"};
                    words = new List<string>(w2);
                    break;
                case "b":
                    string[] w3 = { "false", "true" };
                    words = new List<string>(w3);
                    break;
                case "fun":
                    return new List<string>(FuncList);
                case "i":
                    string[] w4 = { "+100", "+50", "+25", "+10", "+5", "+1", "-100", "-50", "-25", "-10", "-5", "-1" };
                    words = new List<string>(w4);
                    break;
                default:
                    Debug.Log(str);
                    break;
            }
            return words;
        }
        #endregion

        #region Bg
        //BgCore Data
        public static void ConnectBg(List<BgCase> bg)
        {
            // The time and weather names are fixed here and not read from the assets; GetBg
            // matches asset keys against them, as in "evening" or "evening|rainy".
            string[] str0 = {
                "morning",
                "afternoon",
                "evening",
                "midnight"
            };
            BgTime = new List<string>(str0);
            string[] str1 = {
                "clean",
                "rainy",
                "stormy"
            };
            BgWeather = new List<string>(str1);

            Bg = bg;
        }

        /// <summary>
        /// An unknown name is logged and returns -1, and ActualBgTime keeps its value; a match is
        /// stored and its index returned.
        /// </summary>
        public static int SetBgTime(string str)
        {
            int id = BgTime.FindIndex(x => x == str);
            if (id == -1){
                Debug.Log("Error No Time " + str);
                return id;
            }
            ActualBgTime = id;
            return id;
        }
        /// <summary>
        /// The id must lie within BgTime, since GetBg indexes BgTime with it.
        /// </summary>
        public static void SetBgTime(int id)
        {
            ActualBgTime = id;
        }

        /// <summary>
        /// Picks the variant of background id for the current time and weather. Time and Sprites of
        /// the BgCase are parallel lists, so the index found in Time selects the Sprites entry. The
        /// loop steps back from the current time toward 0. At each step it tries "time|weather"
        /// first when weather is not 0, then the bare time. Example: time 2, weather 1, Time
        /// {"morning","morning|rainy"}: "evening|rainy", "evening", "afternoon|rainy" and
        /// "afternoon" miss, then "morning|rainy" hits index 1.
        /// </summary>
        public static BgCaseData GetBg(int id)
        {
            int num = -1;
            int localTime = ActualBgTime;
            while (localTime > - 1)
            {
                if (ActualBgWeather != 0)
                {
                    string s = BgTime[localTime] + "|" + BgWeather[ActualBgWeather];
                    num = Bg[id].Time.FindIndex(x => x == s);
                    if (num != -1) break;
                }
                num = Bg[id].Time.FindIndex(x => x == BgTime[localTime]);
                if (num != -1) break;
                localTime--;
            }
            // No match at any earlier time: with a weather set, try the first key plus the weather
            // suffix; otherwise, or if that also misses, use index 0.
            if (num == -1) if (ActualBgWeather !=0 )
                {
                    string s0 = Bg[id].Time[0] + "|" + BgWeather[ActualBgWeather];
                    num = Bg[id].Time.FindIndex(x => x == s0);
                    if (num == -1) num = 0;
                }else num = 0;
            return Bg[id].Sprites[num];
        }

        /// <summary>
        /// Same rules as SetBgTime(string): an unknown name is logged and returns -1 without
        /// changing the state.
        /// </summary>
        public static int SetBgWeather(string str)
        {
            int id = BgWeather.FindIndex(x => x == str);
            if (id == -1)
            {
                Debug.Log("Error No Weather " + str);
                return id;
            }
            ActualBgWeather = id;
            return id;
        }
        /// <summary>
        /// The id must lie within BgWeather, since GetBg indexes it whenever it is not 0.
        /// </summary>
        public static void SetBgWeather(int id)
        {
            ActualBgWeather = id;
        }
        #endregion

        /// <summary>
        /// Sizes of the background assets and of the fixed name lists; each throws while ConnectBg
        /// has not run, because the lists are still null.
        /// </summary>
        public static int BgSize() { return Bg.Count; }
        public static int BgTimeSize() { return BgTime.Count; }
        public static int BgWeatherSize() { return BgWeather.Count; }

        #region Logic
        /// <summary>
        /// The first seven entries are comparisons and assignment and the last four are arithmetic.
        /// Callers work with positions, so reordering changes what existing indices refer to.
        /// </summary>
        static private void CreateLogicChars()
        {
            string[] str0 = {
                "==",
                "!=",
                ">=",
                "<=",
                ">",
                "<",
                "=",

                "+",
                "-",
                "*",
                "/"
                };
            logicChars = new List<string>(str0);
        }
        #endregion

        #region Charters
        /// <summary>
        /// Keeps the caller's list itself; charter indices used by GetWords, SetRole and GetEmotion
        /// refer to its order.
        /// </summary>
        public static void ConnectCharters(List<CharterData> _chartersList)
        {
            chartersList = _chartersList;
        }

        /// <summary>
        /// Roles must load before chartersRole is sized, because the slot count is the number of
        /// role names.
        /// </summary>
        static private void CreateRoles()
        {
            actorsRole = FileLoader.Loader.LoadRoles();
            approvals = FileLoader.Loader.LoadApprovals();
            counters = FileLoader.Loader.LoadCounters();
            chartersRole = new List<CharterData>(new CharterData[actorsRole.Count]);
        }

        /// <summary>
        /// id indexes chartersList and role indexes chartersRole; assigning the same role again
        /// replaces the earlier charter.
        /// </summary>
        public static void SetRole(int id, int role)
        {
            chartersRole[role] = chartersList[id];
        }

        static private void CreateEmotionList()
        {
            string[] str = {
                "Normal",
                "Sad",
                };
            emotions = new List<string>(str);
        }
        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public static List<string> EmotionList()
        {
            return emotions;
        }
        /// <summary>
        /// a is a charter index and b an index into that charter's Emotion sprites.
        /// </summary>
        public static Sprite GetEmotion(int a, int b)
        {
            return chartersList[a].Emotion[b];
        }

        public static string GetEmotionName(int id)
        {
            return emotions[id];
        }
        #endregion

        #region Scens
        /// <summary>
        /// Builds the lookup lists, then calls LoadScenes. scenes must be assigned, through
        /// SetScenes, by the time that call returns, since scenes.Count is read right after.
        /// </summary>
        static public int Start(bool editor)
        {
            CreateLogicChars();
            CreateRoles();
            CreateEmotionList();
            FileLoader.Loader.LoadScenes(editor);
            return scenes.Count;
        }

        public static void SetScenes(List<SceneCase> stories)
        {
            scenes = stories;
        }

        /// <summary>
        /// Indices at or past the end give null; negative indices still throw.
        /// </summary>
        public static SceneCase GetScene(int i)
        {
            if (i >= scenes.Count) return null;
            return scenes[i];
        }

        /// <summary>
        /// Returns the indices of scenes whose Tag equals n, or every index when n is -1, the value
        /// GetTag shows as "[All]".
        /// </summary>
        public static List<int> GetScenes(int n)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < scenes.Count; i++)
                if (n == -1|| scenes[i].Tag == n) list.Add(i);
            return list;
        }

        /// <summary>
        /// Appends a copy, so the source scene stays unchanged; with no argument the copy is a
        /// fresh "New Scene". Returns the new last index.
        /// </summary>
        public static int AddScene(SceneCase scene = null)
        {
            scenes.Add(new SceneCase(scene));
            return scenes.Count - 1;
        }

        /// <summary>
        /// Returns i unchanged, without deleting, when OrigTag is -1. Otherwise it deletes the
        /// stored file found by tag plus original name and returns 0. Links to later scenes follow
        /// the shift; a link to the deleted scene becomes -1, and its scene is saved.
        /// </summary>
        public static int DeliteScene(int i)
        {
            if (scenes[i].OrigTag == -1) return i;
            FileLoader.Loader.DeliteScene(GetTag(scenes[i].OrigTag) + scenes[i].OrigName);
            scenes.RemoveAt(i);
            foreach (SceneCase scene in scenes)
            {
                // Decided before shifting, because ShiftLink turns links to i into -1 and moves
                // later ones, after which links to the deleted scene can no longer be recognised.
                // Only Link and action links count toward saving; Links entries are shifted but do
                // not cause a save.
                bool save = scene.Link == i || scene.Actions.Exists(x => x.Link == i);
                scene.Link = ShiftLink(scene.Link, i);
                foreach (ActionCase action in scene.Actions) action.Link = ShiftLink(action.Link, i);
                foreach (StoryLinkCase link in scene.Links) link.Id = ShiftLink(link.Id, i);
                if (save) FileLoader.Loader.SaveScene(scene);
            }
            return 0;
        }

        /// <summary>
        /// Example with deleted 3: a link of 3 becomes -1, 5 becomes 4, and 2 stays 2. -1 stays -1
        /// because it is below every index.
        /// </summary>
        public static int ShiftLink(int link, int deleted)
        {
            if (link == deleted) return -1;
            return link > deleted ? link - 1 : link;
        }

        public static void SaveScene(int i)
        {
            FileLoader.Loader.SaveScene(scenes[i]);
        }

        public static string GetSceneName(int i)
        {
            return scenes[i].Name;
        }

        public static string GetSceneTag(int i)
        {
            return GetTag(scenes[i].Tag);
        }

        /// <summary>
        /// -1 gives "[All]"; any other value must index tag, so 0 gives "[Main]" and 5 throws.
        /// </summary>
        public static string GetTag(int i)
        {
            if (i == -1) return "[All]";
            return "[" + tag[i] + "]";
        }

        /// <summary>
        /// Returns the array itself, so changes made by a caller change the names GetTag shows.
        /// </summary>
        public static string[] GetTagList()
        {
            return tag;
        }

        /// <summary>
        /// Negative links print as the bare number, so -1 gives "-1"; a scene gives "tag:name",
        /// such as "0:Intro" for a Main scene.
        /// </summary>
        public static string SceneConverter(int i)
        {
            if (i < 0) return String.Format("{0}", i);
            return String.Format("{0}:{1}", scenes[i].Tag, scenes[i].Name);
        }

        /// <summary>
        /// Reverses the int overload: "0:Intro" returns the index of the first scene with tag 0 and
        /// that name. A negative tag such as "-1" has no name part and is returned as is. When a
        /// non-negative tag matches no scene, the tag number itself is returned.
        /// </summary>
        public static int SceneConverter(string str)
        {
            string[] strArray = str.Split(':');
            int tag = Int32.Parse(strArray[0]);
            if (tag > -1)
                for (int i = 0; i < scenes.Count; i++)
                    if (scenes[i].Tag == tag && scenes[i].Name == strArray[1]) return i;
            return tag;

        }

        /// <summary>
        /// Returns every index whose name and tag equal those of the given scene, including the
        /// scene's own index when it is in the list.
        /// </summary>
        public static List<int> FindScene(SceneCase scene, int id)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < scenes.Count; i++)
                if (scenes[i].Name == scene.Name && scene.Tag == scenes[i].Tag) list.Add(i);
            return list;
        }
        #endregion
    }
}
