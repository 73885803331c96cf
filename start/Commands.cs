/*
 * Parses one line of a text script into a command and drives the running game with it. Input and
 * EventSystem take the pointer and key input, and Engine.Step advances a frame between phases, so
 * polling code sees press, each move and release on separate frames. A failing line goes to
 * standard error with its text. QuitRequested tells the caller to stop after quit, and show writes
 * the active object tree with a short state per object to the constructor's writer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The typed commands: wait, click, drag, tap, swipe, key, type, show, quit.
public class Commands
{
    /// <summary>
    /// Frames a drag or swipe takes to cover its distance, one equal step each; a 100-pixel drag
    /// moves 25 pixels a frame.
    /// </summary>
    const int MoveFrames = 4;
    readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    public bool QuitRequested { get; private set; }

    public void Execute(string line)
    {
        // A blank or comment-only line gives no words and does nothing.
        List<string> args = Tokenize(line);
        if (args.Count == 0)
        {
            return;
        }
        try
        {
            switch (args[0].ToLowerInvariant())
            {
                case "wait": Engine.Run(Number(args, 1)); break;
                case "click": Click(Find(args, 1)); break;
                // The offset is in screen pixels with y up: drag Item 0 -100 pulls the pointer 100
                // pixels down.
                case "drag": Drag(Find(args, 1), new Vector2(Number(args, 2), Number(args, 3))); break;
                case "tap": Tap(Find(args, 1)); break;
                case "swipe": Swipe(Find(args, 1), Find(args, 2)); break;
                case "key": Key(Arg(args, 1)); break;
                // Quote characters stay in a word, so the words after the path are rejoined with
                // single spaces and one outer pair of quotes is removed. type Field "a  b" enters
                // both spaces, while unquoted a  b enters a b. Nothing after the path gives empty
                // text.
                case "type": TypeText(Find(args, 1), Unquote(string.Join(" ", args.GetRange(2, args.Count - 2)))); break;
                case "show": Show(args.Count > 1 ? Find(args, 1) : null); break;
                case "quit": QuitRequested = true; break;
                default: throw new ArgumentException("unknown command: " + args[0]);
            }
        }
        catch (Exception e)
        {
            // Click and Drag set this flag first, so a throw partway through would otherwise leave
            // it set.
            EventSystem.PointerOverUI = false;
            Console.Error.WriteLine("error: " + line.Trim() + ": " + e.Message);
        }
    }

    // Words split at spaces outside double quotes; '#' outside quotes starts a comment.
    static List<string> Tokenize(string line)
    {
        List<string> words = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false;
        foreach (char ch in line)
        {
            if (ch == '"')
            {
                quoted = !quoted;
            }
            else if (!quoted && ch == '#')
            {
                break;
            }
            if (!quoted && char.IsWhiteSpace(ch))
            {
                if (sb.Length > 0)
                {
                    words.Add(sb.ToString());
                    sb.Clear();
                }
                continue;
            }
            sb.Append(ch);
        }
        if (sb.Length > 0)
        {
            words.Add(sb.ToString());
        }
        return words;
    }

    /// <summary>
    /// A lone quote character, of length 1, comes back unchanged.
    /// </summary>
    static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

    static string Arg(List<string> args, int i)
    {
        if (i >= args.Count)
        {
            throw new ArgumentException("missing argument");
        }
        return args[i];
    }

    /// <summary>
    /// The invariant culture reads 0.5 the same in every locale; bad text throws and Execute
    /// reports it.
    /// </summary>
    static float Number(List<string> args, int i) => float.Parse(Arg(args, i), CultureInfo.InvariantCulture);

    static GameObject Find(List<string> args, int i)
    {
        string path = Arg(args, i);
        GameObject go = Engine.FindPath(path);
        if (go == null)
        {
            throw new ArgumentException("no active object at " + path);
        }
        return go;
    }

    /// <summary>
    /// Projects the world position through the main camera and drops depth. Without a main camera
    /// every object maps to the screen centre, 360, 640 on a 720 by 1280 screen.
    /// </summary>
    static Vector3 ScreenPoint(GameObject go)
    {
        Camera cam = Camera.main;
        Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f);
        return new Vector3(p.x, p.y, 0);
    }

    static PointerEventData Pointer(Vector2 pos) => new PointerEventData(EventSystem.current) { position = pos };

    // Pointer down, up and click on a UI object over two frames, over UI all the while.
    static void Click(GameObject go)
    {
        Vector3 pos = ScreenPoint(go);
        PointerEventData data = Pointer(pos);
        EventSystem.PointerOverUI = true;
        Input.SetMouse(pos, true);
        EventSystem.SendPointerDown(go, data);
        Engine.Step();
        Input.SetMouse(pos, false);
        EventSystem.SendPointerUp(go, data);
        // The up is always sent, but the click is skipped when the down or up handlers left the
        // object inactive in the hierarchy.
        if (go.activeInHierarchy)
        {
            EventSystem.SendPointerClick(go, data);
        }
        Engine.Step();
        EventSystem.PointerOverUI = false;
    }

    /// <summary>
    /// Each step sends its delta from the previous point: drag by 0, -100 gives four drags 25
    /// pixels apart, each with delta 0, -25. Pointer up goes out with zero delta just before the
    /// mouse release, both in the final frame.
    /// </summary>
    static void Drag(GameObject go, Vector2 by)
    {
        Vector2 start = ScreenPoint(go), last = start;
        PointerEventData data = Pointer(start);
        EventSystem.PointerOverUI = true;
        Input.SetMouse(start, true);
        EventSystem.SendPointerDown(go, data);
        Engine.Step();
        for (int i = 1; i <= MoveFrames; i++)
        {
            Vector2 pos = start + by * ((float)i / MoveFrames);
            data.delta = pos - last;
            data.position = pos;
            last = pos;
            Input.SetMouse(pos, true);
            EventSystem.SendDrag(go, data);
            Engine.Step();
        }
        data.delta = Vector2.zero;
        EventSystem.SendPointerUp(go, data);
        Input.SetMouse(last, false);
        Engine.Step();
        EventSystem.PointerOverUI = false;
    }

    /// <summary>
    /// Uses Input only, with no EventSystem events, for code that polls the mouse rather than UI
    /// handlers.
    /// </summary>
    static void Tap(GameObject go)
    {
        Vector3 pos = ScreenPoint(go);
        Input.SetMouse(pos, true);
        Engine.Step();
        Input.SetMouse(pos, false);
        Engine.Step();
    }

    /// <summary>
    /// Moves like Drag, but through Input only, ending with the release on the second object's
    /// screen point.
    /// </summary>
    static void Swipe(GameObject from, GameObject to)
    {
        Vector3 a = ScreenPoint(from), b = ScreenPoint(to);
        Input.SetMouse(a, true);
        Engine.Step();
        for (int i = 1; i <= MoveFrames; i++)
        {
            Input.SetMouse(Vector3.Lerp(a, b, (float)i / MoveFrames), true);
            Engine.Step();
        }
        Input.SetMouse(b, false);
        Engine.Step();
    }

    static void Key(string name)
    {
        // Matches KeyCode in any case, so escape gives KeyCode.Escape; an unknown name throws.
        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        Engine.Step();
    }

    static void TypeText(GameObject go, string text)
    {
        InputField field = go.GetComponent<InputField>();
        if (field == null)
        {
            throw new ArgumentException(go.name + " has no InputField");
        }
        // Sets the text directly, then fires onEndEdit with it, so end-of-edit listeners run as
        // after typing.
        field.text = text;
        field.onEndEdit.Invoke(text);
        Engine.Step();
    }

    void Show(GameObject go)
    {
        if (go != null)
        {
            ShowTree(go, 0);
            return;
        }
        foreach (GameObject root in Engine.Roots)
        {
            if (root.activeSelf)
            {
                ShowTree(root, 0);
            }
        }
    }

    void ShowTree(GameObject go, int depth)
    {
        // Names with a space or slash are quoted so they read back as one word, and each level
        // indents two spaces. Inactive children and their whole subtrees are left out.
        string name = go.name.Contains(" ") || go.name.Contains("/") ? "\"" + go.name + "\"" : go.name;
        output.WriteLine(new string(' ', depth * 2) + name + State(go));
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeSelf)
            {
                ShowTree(child.gameObject, depth + 1);
            }
        }
    }

    /// <summary>
    /// Writes one token per component found, in a fixed order. Newlines print as \n, and text alpha
    /// shows only below 1. A Button not interactable or disabled prints button(off), and fill shows
    /// only on Filled images. Numbers use two decimals, so 0.5 prints 0.50.
    /// </summary>
    static string State(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            sb.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
            if (text.color.a < 1)
            {
                sb.Append(" alpha=").Append(text.color.a.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        InputField input = go.GetComponent<InputField>();
        if (input != null)
        {
            sb.Append(" input=\"").Append(input.text).Append('"');
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            sb.Append(button.interactable && button.enabled ? " button" : " button(off)");
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            sb.Append(" image=").Append(image.sprite.name);
        }
        if (image != null && image.type == Image.Type.Filled)
        {
            sb.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null && sr.sprite != null)
        {
            sb.Append(" sprite=").Append(sr.sprite.name);
        }
        Animator anim = go.GetComponent<Animator>();
        if (anim != null && anim.LastState != null)
        {
            sb.Append(" anim=").Append(anim.LastState);
        }
        Spine.Unity.SkeletonAnimation spine = go.GetComponent<Spine.Unity.SkeletonAnimation>();
        if (spine != null && spine.AnimationName != null)
        {
            sb.Append(" spine=").Append(spine.AnimationName);
        }
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group != null)
        {
            sb.Append(" alpha=").Append(group.alpha.ToString("0.00", CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }
}
