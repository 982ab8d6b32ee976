// The example host: it does the engine's part for the scripts in src/ (Unity is not to be had here). It
// makes the inspector's assets, builds the boot and StoryManager scenes, runs the frames and passes a
// user's clicks on. Art is missing: each sprite is a blank placeholder named after its asset and key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
    readonly List<GameObject> roots = new List<GameObject>();
    readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    public readonly List<Exception> Errors = new List<Exception>();
    public GameObject Canvas;
    public SceneManagerUi Editor;
    public TextReaderUI Reader;
    public Button Play;

    /// <summary>
    /// Loads the boot scene and runs frames until the StoryManager scene has started.
    /// </summary>
    public Host()
    {
        var boot = new GameObject("Boot");
        StartSystem system = boot.AddComponent<StartSystem>();
        system.ChartersList = new List<CharterData> { Charter("Anna"), Charter("Boris") };
        system.Bgs = new List<BgCase> { Bg("street", "morning", "evening", "evening|rainy"), Bg("room", "morning") };
        system.Fractions = new List<FractionList>();
        roots.Add(boot);
        Frame();
        Frame();
    }

    static CharterData Charter(string name)
    {
        return new CharterData { SysName = name, Name = name, Emotion = new List<Sprite> { Art(name + " Normal"), Art(name + " Sad") } };
    }

    static BgCase Bg(string name, params string[] keys)
    {
        return new BgCase
        {
            SysName = name,
            Time = keys.ToList(),
            Sprites = keys.Select(x => new BgCaseData { Sprites = new List<Sprite> { Art(name + " " + x) }, Time = new List<int>() }).ToList()
        };
    }

    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Start once on each active MonoBehaviour before its first Update, then Update on the active
    /// ones, then the frame's Destroy calls and a requested scene change.
    /// </summary>
    public void Frame(bool mouse = false)
    {
        Input.leftButtonDown = mouse;
        List<MonoBehaviour> live = roots.SelectMany(x => Behaviours(x.transform)).ToList();
        foreach (MonoBehaviour behaviour in live)
            if (started.Add(behaviour)) Call(behaviour, "Start");
        foreach (MonoBehaviour behaviour in live)
            if (behaviour.gameObject.activeInHierarchy) Call(behaviour, "Update");
        Object.DestroyPending();
        Input.leftButtonDown = false;
        if (SceneManager.requestedScene != "StoryManager") return;
        SceneManager.requestedScene = null;
        roots.Clear();
        roots.Add(StoryManagerScene());
    }

    static IEnumerable<MonoBehaviour> Behaviours(Transform transform)
    {
        if (!transform.gameObject.activeSelf) return Enumerable.Empty<MonoBehaviour>();
        return transform.gameObject.GetComponents<MonoBehaviour>()
            .Concat(Enumerable.Range(0, transform.childCount).SelectMany(x => Behaviours(transform.GetChild(x))));
    }

    void Call(MonoBehaviour behaviour, string method)
    {
        MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (info != null) Catch(() => info.Invoke(behaviour, null));
    }

    /// <summary>
    /// As the engine's console does, an exception is printed and the program goes on.
    /// </summary>
    void Catch(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException) e = e.InnerException;
            Errors.Add(e);
            Console.WriteLine($"{e.GetType().Name}: {e.Message}");
        }
    }

    /// <summary>
    /// click PATH invokes that object's Button.onClick, type PATH TEXT sets its InputField text, mouse
    /// presses the left button; each runs a frame. PATH is the child indices from the canvas, e.g. 4/0/2.
    /// </summary>
    public void Command(string line)
    {
        string[] words = line.Split(' ', 3);
        Catch(() =>
        {
            switch (words[0])
            {
                case "click":
                    Find(words[1]).GetComponent<Button>().onClick.Invoke();
                    break;
                case "type":
                    Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                    break;
                case "mouse":
                    break;
                default:
                    Console.WriteLine("commands: click PATH, type PATH TEXT, mouse");
                    break;
            }
        });
        Frame(words[0] == "mouse");
    }

    GameObject Find(string path)
    {
        return path.Split('/').Aggregate(Canvas.transform, (x, i) => x.GetChild(int.Parse(i))).gameObject;
    }

    /// <summary>
    /// The active objects under the canvas, a line each: path, name, [button], text, sprite or colour.
    /// </summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        Print(Canvas.transform, "", screen);
        return screen.ToString();
    }

    static void Print(Transform transform, string path, StringBuilder screen)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (!child.activeSelf) continue;
            string line = path + i;
            screen.Append(' ', 2 * line.Count(x => x == '/')).Append(line).Append(' ').Append(child.name);
            if (child.GetComponent<Button>() != null) screen.Append(" [button]");
            if (child.GetComponent<Text>() != null) screen.Append($" \"{child.GetComponent<Text>().text}\"");
            if (child.GetComponent<InputField>() != null) screen.Append($" [{child.GetComponent<InputField>().text}]");
            Image image = child.GetComponent<Image>();
            if (image != null) screen.Append(' ').Append(image.sprite != null ? image.sprite.name : image.color.ToString());
            Print(child.transform, line + "/", screen.AppendLine());
        }
    }

    /// <summary>
    /// The canvas with the editor and the reader, every inspector field set; the prefabs lie outside
    /// it, under an inactive root.
    /// </summary>
    GameObject StoryManagerScene()
    {
        Transform prefabs = Node("Prefabs", null, false).transform;
        Canvas = Node("Canvas", null);
        SceneManagerUi ui = Editor = Canvas.AddComponent<SceneManagerUi>();
        Canvas.AddComponent<SceneConstructor>().ui = ui;
        ui.OpenColor = new List<Color> { new Color(0, 1, 0), new Color(1, 1, 1) };

        ui.ButtonOrig = Labelled("ButtonOrig", prefabs).gameObject;
        ui.ButtonOrig.AddComponent<Image>();
        ui.ButtonOrig2 = Node("ButtonOrig2", prefabs);
        ui.ButtonOrig3 = Node("ButtonOrig3", prefabs);
        for (int i = 0; i < 3; i++)
        {
            if (i < 2) Labelled("Word" + i, ui.ButtonOrig2.transform);
            Labelled("Word" + i, ui.ButtonOrig3.transform);
        }
        ui.IconOrig = Add<Button>("IconOrig", prefabs).gameObject;
        Add<Image>("Icon", ui.IconOrig.transform);
        ui.LogicButtonOrig = Node("LogicButtonOrig", prefabs);
        Add<Text>("Number", ui.LogicButtonOrig.transform);
        Labelled("Edit", ui.LogicButtonOrig.transform);
        Add<Button>("Delete", ui.LogicButtonOrig.transform);
        ActionCaseUi action = Add<ActionCaseUi>("ActionOrig", prefabs);
        action.SetRole = Labelled("SetRole", action.transform).gameObject;
        action.SetEmotion = Labelled("SetEmotion", action.transform).gameObject;
        action.SetBg = Add<Button>("SetBg", action.transform);
        Add<Image>("Icon", action.SetBg.transform);
        Fill(action);
        ui.ActionOrig = action.gameObject;

        ui.ActionDeliteWindow = Node("ActionDeliteWindow", Canvas.transform);
        Add<Text>("Question", ui.ActionDeliteWindow.transform);
        Add<Button>("Yes", ui.ActionDeliteWindow.transform);
        Add<Button>("No", ui.ActionDeliteWindow.transform);
        ui.WarningSave = Node("WarningSave", Canvas.transform);
        Add<Text>("Warning", ui.WarningSave.transform).text = "A scene with this tag and name exists";
        Add<Button>("Close", ui.WarningSave.transform);
        ui.SwitchTagWindow = Node("SwitchTagWindow", Canvas.transform).transform;
        Node("Tags", Node("View", ui.SwitchTagWindow).transform);
        ui.SwitchTagFilterWindow = Node("SwitchTagFilterWindow", Canvas.transform).transform;
        Node("Tags", Node("View", ui.SwitchTagFilterWindow).transform);
        ui.BgWindowMain = Node("BgWindowMain", Canvas.transform, false);
        Add<Button>("Close", ui.BgWindowMain.transform);
        ui.RoleListMain = Node("RoleListMain", Canvas.transform);
        ui.EmotionListMain = Node("EmotionListMain", Canvas.transform);
        ui.LogicWindow = Node("LogicWindow", Canvas.transform, false);
        Labelled("Operation", ui.LogicWindow.transform);
        Add<Button>("Cancel", ui.LogicWindow.transform);
        Add<Button>("Save", ui.LogicWindow.transform);
        ui.LinkMessage = Node("LinkMessage", Canvas.transform, false);
        ui.LinkMessage.AddComponent<Text>().text = "Click a scene to link it";
        foreach (string storage in new[] { "ButtonStorage", "ActionStorage", "LogicButtonStorage", "BinStorage" })
            typeof(SceneManagerUi).GetField(storage).SetValue(ui, Node(storage, Canvas.transform, false).transform);
        Fill(ui, new Dictionary<string, Transform>
        {
            ["BgWindow"] = ui.BgWindowMain.transform, ["BgTimeWindow"] = ui.BgWindowMain.transform,
            ["BgWeatherWindow"] = ui.BgWindowMain.transform, ["RoleList"] = ui.RoleListMain.transform,
            ["EmotionList"] = ui.EmotionListMain.transform, ["LogicButtons"] = ui.LogicWindow.transform,
            ["LogicButtonsList"] = ui.LogicWindow.transform
        });

        GameObject readerObject = Node("Reader", Canvas.transform, false);
        TextReader reader = readerObject.AddComponent<TextReader>();
        Reader = reader.ui = readerObject.AddComponent<TextReaderUI>();
        Reader.TextOrig = Node("TextOrig", prefabs);
        Add<Text>("Line", Reader.TextOrig.transform);
        Reader.ButtonOrig = Labelled("ChoiceOrig", prefabs).gameObject;
        Reader.ButtonStorage = Node("ButtonStorage", readerObject.transform, false).transform;
        Fill(Reader);
        Play = Add<Button>("Play", Canvas.transform);
        Play.onClick.AddListener(() =>
        {
            readerObject.SetActive(true);
            reader.PlayScenes(0);
        });
        return Canvas;
    }

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var node = new GameObject(name);
        node.transform.SetParent(parent);
        node.SetActive(active);
        return node;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A Button whose child 0 is a Text.
    /// </summary>
    static Button Labelled(string name, Transform parent)
    {
        Button button = Add<Button>(name, parent);
        Add<Text>("Label", button.transform);
        return button;
    }

    /// <summary>
    /// Sets each unset field of the component, as the inspector would, to an object of its own named
    /// after it: under the given parent, else under the component's object.
    /// </summary>
    static void Fill(Component component, Dictionary<string, Transform> parents = null)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.GetValue(component) != null) continue;
            GameObject node = Node(field.Name, parents != null && parents.TryGetValue(field.Name, out Transform parent) ? parent : component.transform);
            if (field.FieldType == typeof(GameObject)) field.SetValue(component, node);
            else if (field.FieldType == typeof(Transform)) field.SetValue(component, node.transform);
            else field.SetValue(component, node.AddComponent(field.FieldType));
        }
    }
}
