// Stand-in for iTween: a tween is a component on its target that ticks each frame, sends its value
// to "onupdate" and calls "f_oncomplete" at the end. Only the linear ease.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
    }

    delegate double EasingFunction(double start, double end, float t);

    double mFrom;
    double mTo;
    float mTime;
    float mElapsed;
    string mOnUpdate;
    CallBack mOnComplete;
    AudioSource mAudio;
    EasingFunction mEase = linear;

    static double linear(double start, double end, float t) { return start + (end - start) * t; }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>
    /// Tweens from "from" to "to" over "time" seconds, sending each value (a double) to the
    /// target's "onupdate" method.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.mFrom = Convert.ToDouble(args["from"]);
        tween.mTo = Convert.ToDouble(args["to"]);
        tween.mTime = Convert.ToSingle(args["time"]);
        tween.mOnUpdate = args["onupdate"] as string;
        tween.mOnComplete = args["f_oncomplete"] as CallBack;
    }

    public static void AudioTo(GameObject target, float volume, float time)
    {
        AudioTo(target, volume, time, null);
    }

    /// <summary>
    /// Fades the target's AudioSource to volume over time seconds. A new fade replaces the one
    /// running on the target.
    /// </summary>
    public static void AudioTo(GameObject target, float volume, float time, CallBack onComplete)
    {
        Stop(target);
        iTween tween = target.AddComponent<iTween>();
        tween.mAudio = target.GetComponent<AudioSource>();
        tween.mFrom = tween.mAudio.volume;
        tween.mTo = volume;
        tween.mTime = time;
        tween.mOnComplete = onComplete;
    }

    public static void Stop(GameObject target)
    {
        iTween tween;
        while ((tween = target.GetComponent<iTween>()) != null)
            DestroyImmediate(tween);
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        float t = mTime > 0 ? Mathf.Clamp01(mElapsed / mTime) : 1f;
        double v = mEase(mFrom, mTo, t);
        if (mAudio != null)
            mAudio.volume = (float)v;
        else if (mOnUpdate != null)
            gameObject.SendMessage(mOnUpdate, v);
        if (t >= 1f)
        {
            Destroy(this);
            if (mOnComplete != null)
                mOnComplete();
        }
    }
}
