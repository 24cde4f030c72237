// The start: the engine's part and no more. It loads the first scene ("PreStart"), runs the frame loop and takes
// commands, one a line: show [PATH], tap PATH [WORDS], touch PATH, type PATH TEXT, wait N, quit (a PATH names objects from a
// root down, "name#N" the Nth of that name). An exception the game's code throws is logged, as Unity logs it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public class EngineHost
{
    const int FRAMES_BETWEEN_COMMANDS = 10;

    readonly TextWriter m_out;
    readonly Stopwatch m_clock = Stopwatch.StartNew();
    double m_lastFrame;

    public EngineHost(TextWriter output)
    {
        m_out = output;
    }

    public void Start()
    {
        Application.LoadLevel("PreStart");
        Frames(FRAMES_BETWEEN_COMMANDS);
    }

    // Runs n frames at about 100 a second; the game's clock follows the real one.
    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Thread.Sleep(10);
            double now = m_clock.Elapsed.TotalSeconds;
            PlayerLoop.RunFrame((float)(now - m_lastFrame));
            m_lastFrame = now;
        }
    }

    // Runs one command line; false when the program should end. A command that cannot be done says why.
    public bool Run(string line)
    {
        try
        {
            return Command(line);
        }
        catch (ArgumentException e) when (e.TargetSite.DeclaringType == typeof(EngineHost))
        {
            m_out.WriteLine(e.Message);
            return true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return !Application.HasQuit;
        }
    }

    bool Command(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
        switch (parts[0])
        {
            case "show":
                m_out.Write(Show(parts.Length > 1 ? parts[1] : null));
                break;
            case "tap":
                Tap(parts[1], parts.Length > 2 ? parts[2] : null);
                break;
            case "touch":
                Touch(parts[1]);
                break;
            case "type":
                Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                break;
            case "wait":
                Frames(int.Parse(parts[1]));
                return !Application.HasQuit;
            case "quit":
                return false;
            default:
                m_out.WriteLine("unknown command: " + parts[0]);
                return true;
        }
        Frames(FRAMES_BETWEEN_COMMANDS);
        return !Application.HasQuit;
    }

    // The active object at path; "name#N" in a path is the Nth active object of that name there (from 1).
    static GameObject Find(string path)
    {
        Transform t = null;
        foreach (string part in path.Trim('/').Split('/'))
        {
            int hash = part.LastIndexOf('#');
            string name = hash > 0 ? part.Substring(0, hash) : part;
            int n = hash > 0 ? int.Parse(part.Substring(hash + 1)) : 1;
            Transform found = null;
            IEnumerable<Transform> candidates = t == null ? RootTransforms() : Children(t);
            foreach (Transform c in candidates)
                if (c.name == name && c.gameObject.activeInHierarchy && --n == 0) { found = c; break; }
            if (found == null) throw new ArgumentException("no active object at " + path);
            t = found;
        }
        return t.gameObject;
    }

    static IEnumerable<Transform> RootTransforms()
    {
        foreach (GameObject root in SceneGraph.Roots()) yield return root.transform;
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    // A tap on the object at path: the control that takes it is the object's or its nearest parent's, and the
    // pointer is on the object (just inside its top-left corner, or on the words given of a label's text), as a
    // finger on the screen would be.
    public void Tap(string path, string words = null)
    {
        GameObject go = Find(path);
        IUIObject control = null;
        for (Transform t = go.transform; t != null && control == null; t = t.parent) control = t.GetComponent<IUIObject>();
        if (control == null) throw new ArgumentException("no control at " + path);
        if (!Seen(((Component)control).gameObject)) throw new ArgumentException("not seen: " + path);
        Vector2 scale = UIManager.s_ScreenScale;
        Vector3 gui = go.transform.position + new Vector3(1f, -1f, 0f);
        if (words != null)
        {
            MWSuperLabel label = go.GetComponent<MWSuperLabel>();
            int at = label == null ? -1 : label.DisplayString.IndexOf(words);
            if (at < 0) throw new ArgumentException("no \"" + words + "\" at " + path);
            gui = label.GetInsertionPointPos(at) + new Vector3(1f, label.characterSize * 0.5f, 0f);
        }
        POINTER_INFO ptr = new POINTER_INFO();
        ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
        ptr.targetObj = control;
        ptr.devicePos = new Vector3((gui.x / scale.x + Screen.width * 0.5f) * scale.x, (gui.y / scale.y + Screen.height * 0.5f) * scale.y, 0f);
        ptr.origPos = ptr.devicePos;
        ptr.ray = new Ray(gui - Vector3.forward, Vector3.forward);
        control.OnInput(ptr);
    }

    // An object is seen when a camera draws its layer and it lies within a camera's clip range (the pages' own objects
    // lie on the default layer, which the 3D camera draws).
    static bool Seen(GameObject go)
    {
        bool drawn = false;
        foreach (Camera cam in Camera.allCameras) drawn |= (cam.cullingMask & (1 << go.layer)) != 0;
        return drawn && InRange(go);
    }

    // Within a camera's clip range: a page hides a panel by moving it far behind the cameras.
    static bool InRange(GameObject go)
    {
        foreach (Camera cam in Camera.allCameras)
        {
            float depth = cam.transform.InverseTransformPoint(go.transform.position).z;
            if (depth >= cam.near && depth <= cam.far) return true;
        }
        return false;
    }

    // A touch on the screen where the object at path is (seen by the main camera): a finger down for a frame, lifted the next.
    public void Touch(string path)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Find(path).transform.position);
        if (p.z <= 0f || p.x < 0f || p.x > Screen.width || p.y < 0f || p.y > Screen.height) throw new ArgumentException("not on the screen: " + path);
        Input.mousePosition = p;
        Input.touches = new[] { new Touch { position = new Vector2(p.x, p.y), phase = TouchPhase.Began } };
        try
        {
            Frames(1);
            Input.touches = new[] { new Touch { position = new Vector2(p.x, p.y), phase = TouchPhase.Ended } };
            Frames(1);
        }
        finally
        {
            Input.touches = new Touch[0];
        }
    }

    public void Type(string path, string text)
    {
        GameObject go = Find(path);
        IKeyFocusable input = go.GetComponent<IKeyFocusable>();
        if (input != null)
        {
            int insert = text.Length;
            input.SetInputText(text, ref insert);
            return;
        }
        AutoSpriteControlBase field = go.GetComponent<AutoSpriteControlBase>();
        if (field != null)
        {
            field.Text = text;
            return;
        }
        SpriteText label = go.GetComponent<SpriteText>();
        if (label == null) throw new ArgumentException("no text field at " + path);
        label.Text = text;
    }

    // The active objects under path (all roots when none), with their texts and controls.
    public string Show(string path)
    {
        StringBuilder sb = new StringBuilder();
        if (path == null)
        {
            foreach (GameObject root in SceneGraph.Roots())
                if (root.activeInHierarchy) Print(root.transform, 0, sb);
        }
        else
        {
            Print(Find(path).transform, 0, sb);
        }
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        sb.Append(' ', depth * 2).Append(t.name);
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            string d = Describe(c);
            if (d != null) sb.Append("  ").Append(d);
        }
        if (!InRange(t.gameObject) && (t.parent == null || InRange(t.parent.gameObject))) sb.Append("  [off screen]");
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1, sb);
    }

    static string Describe(Component c)
    {
        string hidden = c is SpriteRoot && ((SpriteRoot)c).IsHidden() || c is SpriteText && ((SpriteText)c).IsHidden() ? " hidden" : string.Empty;
        if (c is UIRadioBtn) return "[radio" + hidden + (((UIRadioBtn)c).Value ? " on" : " off") + Label((AutoSpriteControlBase)c) + "]";
        if (c is UIStateToggleBtn) return "[toggle" + hidden + " " + ((UIStateToggleBtn)c).StateName + Label((AutoSpriteControlBase)c) + "]";
        if (c is UITextField) return "[field" + hidden + " \"" + ((UITextField)c).Text + "\"]";
        if (c is UIProgressBar) return "[bar" + hidden + " " + ((UIProgressBar)c).Value + "]";
        if (c is UISlider) return "[slider" + hidden + " " + ((UISlider)c).Value + "]";
        if (c is UIButton) return "[button" + hidden + (((UIButton)c).controlIsEnabled ? string.Empty : " disabled") + Label((AutoSpriteControlBase)c) + "]";
        if (c is SpriteText) return string.IsNullOrEmpty(((SpriteText)c).Text) ? null : "\"" + Plain(((SpriteText)c).Text) + "\"" + hidden;
        return c is SpriteRoot && hidden.Length > 0 ? "[sprite hidden]" : null;
    }

    static string Label(AutoSpriteControlBase c)
    {
        return string.IsNullOrEmpty(c.Text) ? string.Empty : " \"" + Plain(c.Text) + "\"";
    }

    // Text without the colour tags ("[#rrggbb]") the labels draw in.
    static string Plain(string text)
    {
        return System.Text.RegularExpressions.Regex.Replace(text, @"\[#[0-9a-fA-F]{6}\]", string.Empty);
    }
}
