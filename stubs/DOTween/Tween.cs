// Stand-in for DOTween (DG.Tweening): not the library; a small tween engine, enough for the client's scripts to run.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Only the Penner curves are listed; DOTween's Ease also has Flash, InFlash, OutFlash,
    /// InOutFlash and internal members, which code compiled against this stub cannot name.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

    // One tween's timeline: delay, then `loops` runs of `duration` seconds; subclasses apply the eased value.
    public class Tween
    {
        public object id, target;
        public float delay, duration, timeScale = 1, easeOvershootOrAmplitude = 1.70158f, easePeriod;
        public int loops = 1;
        public LoopType loopType;
        public Ease easeType = Ease.OutQuad;
        public bool autoKill = true, isRelative, isSpeedBased, isRecyclable, isIndependentUpdate, isBackwards;
        public Action onStart, onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        public Action<int> onWaypointChange;

        float pos, waited;
        bool playing = true, playPending = true, started, done, killed;

        public bool IsActive() { return !killed; }
        public bool IsPlaying() { return playing; }
        public bool IsComplete() { return done; }
        public int Loops() { return loops; }

        public float Duration(bool includeLoops = true)
        {
            return !includeLoops ? duration : loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        public float Elapsed(bool includeLoops = true)
        {
            return includeLoops ? pos : pos - LoopIndex() * duration;
        }

        protected virtual void Setup() { }
        protected virtual void Apply(float eased, int loop) { }

        public void Update(float dt)
        {
            if (killed || !playing)
                return;
            if (target is UnityEngine.Object o && o == null)
            {
                Kill();
                return;
            }
            dt *= timeScale;
            if (!isBackwards && waited < delay)
            {
                waited += dt;
                if (waited < delay)
                    return;
                dt = waited - delay;
            }
            if (!started)
            {
                started = true;
                Setup();
                onStart?.Invoke();
            }
            if (playPending)
            {
                playPending = false;
                onPlay?.Invoke();
            }
            Goto(isBackwards ? pos - dt : pos + dt);
        }

        public void Play()
        {
            if (killed || playing || (isBackwards ? pos <= 0 : done))
                return;
            playing = playPending = true;
        }

        public void Pause()
        {
            if (killed || !playing)
                return;
            playing = false;
            onPause?.Invoke();
        }

        public void TogglePause()
        {
            if (playing)
                Pause();
            else
                Play();
        }

        public void PlayBackwards()
        {
            isBackwards = true;
            Play();
        }

        public void PlayForward()
        {
            isBackwards = false;
            Play();
        }

        public void Rewind()
        {
            bool was = playing;
            ToStart();
            if (was && !killed)
                onPause?.Invoke();
        }

        public void Restart()
        {
            ToStart();
            isBackwards = false;
            Play();
        }

        public void Complete()
        {
            if (killed || done || loops < 0)
                return;
            if (!started)
            {
                started = true;
                Setup();
            }
            isBackwards = false;
            Goto(Duration());
        }

        public void Kill(bool complete = false)
        {
            if (killed)
                return;
            if (complete)
            {
                Complete();
                if (killed)
                    return;
            }
            killed = true;
            playing = false;
            onKill?.Invoke();
        }

        void ToStart()
        {
            if (killed)
                return;
            playing = done = false;
            waited = 0;
            if (started)
            {
                pos = 0;
                Render();
                onRewind?.Invoke();
            }
        }

        int LoopIndex()
        {
            if (done)
                return loops - 1;
            return duration > 0 ? (int)(pos / duration) : 0;
        }

        int Steps()
        {
            return done ? loops : duration > 0 ? (int)(pos / duration) : 0;
        }

        void Render()
        {
            int idx = LoopIndex();
            float t = done ? 1 : duration > 0 ? pos / duration - idx : 0;
            if (loopType == LoopType.Yoyo && idx % 2 == 1)
                t = 1 - t;
            Apply(EaseFunc.Evaluate(easeType, t, easeOvershootOrAmplitude, easePeriod), loopType == LoopType.Incremental ? idx : 0);
        }

        void Goto(float to)
        {
            float full = Duration();
            int before = Steps();
            pos = Math.Clamp(to, 0, full);
            done = pos >= full;
            Render();
            onUpdate?.Invoke();
            for (int i = Steps(); i > before && !killed; i--)
                onStepComplete?.Invoke();
            if (killed)
                return;
            if (done)
            {
                playing = false;
                onComplete?.Invoke();
                if (autoKill)
                    Kill();
            }
            else if (isBackwards && pos <= 0)
            {
                playing = false;
                onRewind?.Invoke();
            }
        }
    }

    public static class EaseFunc
    {
        // t in 0..1 of one loop; s: overshoot (Back) or amplitude (Elastic); p: period (Elastic).
        public static float Evaluate(Ease ease, float t, float s, float p)
        {
            if (ease == Ease.Unset)
                ease = Ease.OutQuad;
            if (ease < Ease.InSine)
                return t;
            int n = ease - Ease.InSine, kind = n / 3;
            switch (n % 3)
            {
                case 0: return In(kind, t, s, p);
                case 1: return 1 - In(kind, 1 - t, s, p);
                // InOutBack here joins two InBack halves with the overshoot unchanged, whereas
                // DOTween multiplies the overshoot by 1.525 for the in-out form, so the same
                // overshoot swings less far here.
                default: return t < 0.5f ? In(kind, 2 * t, s, p) / 2 : 1 - In(kind, 2 - 2 * t, s, p) / 2;
            }
        }

        static float In(int kind, float t, float s, float p)
        {
            switch (kind)
            {
                case 0: return 1 - MathF.Cos(t * MathF.PI / 2);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case 6: return 1 - MathF.Sqrt(1 - t * t);
                case 7:
                    if (t <= 0 || t >= 1)
                        return t;
                    if (p <= 0)
                        p = 0.3f;
                    float a = Math.Max(s, 1), shift = p / (2 * MathF.PI) * MathF.Asin(1 / a);
                    return -a * MathF.Pow(2, 10 * (t - 1)) * MathF.Sin((t - 1 - shift) * 2 * MathF.PI / p);
                case 8: return t * t * ((s + 1) * t - s);
                default: return 1 - OutBounce(1 - t);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f)
                return 7.5625f * t * t;
            if (t < 2 / 2.75f)
                return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f)
                return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Core
{
    // The live tweens of one clock; Update advances each by the frame's (scaled or unscaled) time.
    public class TweenRunner
    {
        readonly List<Tween> tweens = new List<Tween>();

        public void Add(Tween t)
        {
            tweens.Add(t);
        }

        public List<Tween> Find(object target, object id)
        {
            return tweens.FindAll(t => t.IsActive() && (target == null || Equals(t.target, target)) && (id == null || Equals(t.id, id)));
        }

        public void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
                t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            tweens.RemoveAll(t => !t.IsActive());
        }

        public int KillAll(bool complete = false)
        {
            Tween[] all = tweens.ToArray();
            tweens.Clear();
            foreach (Tween t in all)
                t.Kill(complete);
            return all.Length;
        }
    }
}
