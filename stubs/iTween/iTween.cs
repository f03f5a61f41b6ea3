// Stand-in for the iTween tweening library: MoveTo, ScaleTo, PunchPosition, PunchScale and Stop, run on
// the engine's frames. Each tween is a component on the tweened object; a tween that starts (after its
// delay) stops the running tweens of the same kind there. Arguments: position, scale, amount, time or
// speed, delay, easetype, islocal, looptype, ignoretimescale, oncomplete, oncompletetarget,
// oncompleteparams.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutExpo,
        easeOutBack
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    string kind;
    Hashtable args;
    float duration;
    float delay;
    float elapsed;
    bool running;
    bool forward = true;
    Vector3 from;
    Vector3 to;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, "punchposition", args); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punchscale", args); }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
        if (tween.delay <= 0)
        {
            tween.Begin();
        }
    }

    bool Local { get { return args.ContainsKey("islocal") && (bool)args["islocal"]; } }

    Vector3 Current
    {
        get
        {
            if (kind == "move" || kind == "punchposition")
            {
                return Local ? transform.localPosition : transform.position;
            }
            return transform.localScale;
        }
        set
        {
            if (kind == "scale" || kind == "punchscale")
            {
                transform.localScale = value;
            }
            else if (Local)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    void Begin()
    {
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.running && other.kind == kind)
            {
                other.enabled = false;
                Destroy(other);
            }
        }
        running = true;
        from = Current;
        if (kind == "move")
        {
            to = (Vector3)args["position"];
        }
        else if (kind == "scale")
        {
            to = (Vector3)args["scale"];
        }
        else
        {
            to = (Vector3)args["amount"];
        }
        if (args.ContainsKey("speed"))
        {
            duration = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
        }
    }

    void Update()
    {
        bool unscaled = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!running)
        {
            delay -= dt;
            if (delay > 0)
            {
                return;
            }
            Begin();
        }
        elapsed += dt;
        float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        float progress = forward ? t : 1 - t;
        if (kind == "punchposition" || kind == "punchscale")
        {
            Current = from + to * (Mathf.Sin(progress * Mathf.PI * 6) * (1 - progress));
        }
        else
        {
            Current = from + (to - from) * Ease(progress);
        }
        if (t < 1)
        {
            return;
        }
        LoopType loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        if (loop != LoopType.none)
        {
            elapsed = 0;
            forward = loop == LoopType.loop || !forward;
            return;
        }
        enabled = false;
        Destroy(this);
        if (args.ContainsKey("oncomplete"))
        {
            GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            target.SendMessage((string)args["oncomplete"], args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null);
        }
    }

    float Ease(float t)
    {
        object ease = args.ContainsKey("easetype") ? args["easetype"] : EaseType.easeOutExpo;
        EaseType type = ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease) : (EaseType)ease;
        switch (type)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeOutBack:
                t -= 1;
                return t * t * (2.70158f * t + 1.70158f) + 1;
            default:
                return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
        }
    }
}
