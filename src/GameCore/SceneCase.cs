/*
 * Scene data edited by GameData and played by TextReader. A SceneCase holds a name and tag, a
 * follow-up Link, an ordered list of ActionCase lines and a list of StoryLinkCase records. Link
 * fields hold indices into GameData's scene list, defaulting to -1, and GameData.DeliteScene
 * shifts them when a scene is removed. OrigName and OrigTag name the stored file that DeliteScene
 * removes. The copy constructors duplicate actions and their logic lists and do not share them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    class SceneCase
    {
        public string OrigName;
        public string Name;
        public int Tag;
        public int OrigTag;

        public string HardLink;
        /// <summary>
        /// TextReader follows this when the actions run out; -1 there replays the current scene
        /// from its first action.
        /// </summary>
        public int Link = -1;
        /// <summary>
        /// When true, TextReader records the scene being left and its position, so a later -2
        /// target returns there.
        /// </summary>
        public bool BackLink;

        public List<ActionCase> Actions = new List<ActionCase>();
        public List<StoryLinkCase> Links = new List<StoryLinkCase>();

        /// <summary>
        /// A null source gives "New Scene"; a copy gets ".v" appended so it does not clash with its
        /// source. Links, the scenes that link to the source, are not copied.
        /// </summary>
        public SceneCase(SceneCase scene)
        {
            bool use = scene != null;
            string str = use ? scene.Name : "New Scene";
            Name = str;
            OrigName = str;
            if (use){
                Name += ".v";
                OrigName = Name;
                OrigTag = Tag = scene.Tag;
                Link = scene.Link;
                BackLink = scene.BackLink;
                for (int i = 0; i < scene.Actions.Count; i++) Actions.Add(new ActionCase(scene.Actions[i]));
            }
        }
        /// <summary>
        /// Duplicates are allowed; RemoveLink and MoveLink act only on the first matching pair.
        /// </summary>
        public void AddLink(int id, int action)
        {
            Links.Add(new StoryLinkCase(id, action));
        }

        /// <summary>
        /// Does nothing when no link has this id and action.
        /// </summary>
        public void RemoveLink(int id, int action)
        {
            int i = FindLink(id, action);
            if (i == -1) return;
            Links.RemoveAt(i);
        }

        public void MoveLink(int id, int action, int newAction)
        {
            int i = FindLink(id, action);
            if (i == -1) return;
            Links[i].Action = newAction;
        }

        private int FindLink(int id, int action)
        {
            for (int i = 0; i < Links.Count; i++)
            {
                if (Links[i].Id == id && Links[i].Action == action) return i;
            }
            return -1;
        }
    }

    class ActionCase
    {
        public string MeTexts;
        public string Texts;
        public string HardLink;
        /// <summary>
        /// -1 makes TextReader print Texts as a line; any other value is a target scene, and a run
        /// of consecutive linked actions becomes a choice.
        /// </summary>
        public int Link = -1;

        public int Bg = -1;

        public List<LogicAction> Logic = new List<LogicAction>();

        public int Role;
        public int Emotion;

        public ActionCase() { }
        /// <summary>
        /// HardLink is not carried over, so the copy starts with it null.
        /// </summary>
        public ActionCase(ActionCase actionCase)
        {
            MeTexts = actionCase.MeTexts;
            Texts = actionCase.Texts;
            Link = actionCase.Link;
            Role = actionCase.Role;
            Emotion = actionCase.Emotion;
            Bg = actionCase.Bg;
            for (int i = 0; i < actionCase.Logic.Count; i++) Logic.Add(new LogicAction(actionCase.Logic[i]));
        }
    }
    class StoryLinkCase
    {
        public int Id;
        public int Action;
        public string HardLink;

        /// <summary>
        /// Sets only HardLink; Id and Action stay 0.
        /// </summary>
        public StoryLinkCase(string str)
        {
            HardLink = str;
        }

        public StoryLinkCase(int id, int action)
        {
            Id = id;
            Action = action;
        }
    }
}
