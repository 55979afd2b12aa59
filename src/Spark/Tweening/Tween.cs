/*
 * Spark tween types that Lua builds with fluent setters, each writing a field of the DG.Tweening
 * base tween and returning the same object so calls chain. The Ease and LoopType enums are turned
 * into DG.Tweening's by plain casts on their values. Constructing any Tween registers it with
 * TweenManager's one static runner, which the caller advances with scaled and unscaled delta
 * times. Tweener adds the from-flags and TweenerCore the path look-at settings.
 */
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace Spark.Tweening
{
    // Same order as DG.Tweening.Ease, whose ease functions the engine uses.
    public enum Ease
    {
        /// <summary>
        /// SetEase casts by numeric value, so inserting or reordering members here would map to a
        /// different DOTween ease; Unset is 0.
        /// </summary>
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>
    /// Cast by value in SetLoops, so the order has to match DOTween's LoopType.
    /// </summary>
    public enum LoopType { Restart, Yoyo, Incremental }

    public enum UpdateType { Normal, Late, Fixed, Manual }

    // The client's tween as Lua sees it. Timing, loops, ease and callbacks run on the DG.Tweening engine;
    // a new tween plays at once and App's update advances it (TweenManager.Update).
    // Made bare (duration 0) with SetDelay and OnComplete it is a timer.
    public class Tween : DG.Tweening.Tween
    {
        /// <summary>
        /// Spark's own setting, stored by SetUpdate; nothing here casts it to DOTween's update
        /// type.
        /// </summary>
        public UpdateType updateType;

        public Tween()
        {
            // Every constructed tween, subclasses included, registers itself here before any
            // setter runs.
            TweenManager.Add(this);
        }

        /// <summary>
        /// Each On* setter replaces the callback rather than adding to it; passing null clears it.
        /// </summary>
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public Tween OnKill(Action action) { onKill = action; return this; }
        public Tween OnPause(Action action) { onPause = action; return this; }
        public Tween OnPlay(Action action) { onPlay = action; return this; }
        public Tween OnRewind(Action action) { onRewind = action; return this; }
        public Tween OnStart(Action action) { onStart = action; return this; }
        public Tween OnStepComplete(Action action) { onStepComplete = action; return this; }
        public Tween OnUpdate(Action action) { onUpdate = action; return this; }
        public Tween OnWaypointChange(Action<int> action) { onWaypointChange = action; return this; }

        public Tween SetAutoKill(bool autoKillOnCompletion = true) { autoKill = autoKillOnCompletion; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween SetId(object id) { this.id = id; return this; }
        public Tween SetTarget(object target) { this.target = target; return this; }
        public Tween SetRecyclable(bool recyclable = true) { isRecyclable = recyclable; return this; }
        public Tween SetRelative(bool relative = true) { isRelative = relative; return this; }
        public Tween SetSpeedBased(bool speedBased = true) { isSpeedBased = speedBased; return this; }
        public Tween SetTimeScale(float timeScale) { this.timeScale = timeScale; return this; }

        /// <summary>
        /// overshootOrAmplitude defaults to 1.70158, the usual overshoot of the Back eases.
        /// </summary>
        public Tween SetEase(Ease ease, float overshootOrAmplitude = 1.70158f, float period = 0)
        {
            easeType = (DG.Tweening.Ease)ease;
            easeOvershootOrAmplitude = overshootOrAmplitude;
            easePeriod = period;
            return this;
        }

        public Tween SetLoops(int loops)
        {
            // Keeps the loop type already set by casting the current DOTween value back to Spark's
            // enum.
            return SetLoops(loops, (LoopType)loopType);
        }

        public Tween SetLoops(int loops, LoopType loopType)
        {
            // 0 becomes 1 and anything below -1 becomes -1, DOTween's infinite: SetLoops(0) plays
            // once, SetLoops(-5) stores -1, SetLoops(3) stays 3.
            this.loops = loops == 0 ? 1 : Math.Max(loops, -1);
            this.loopType = (DG.Tweening.LoopType)loopType;
            return this;
        }

        public Tween SetUpdate(bool isIndependentUpdate)
        {
            // Keeps the current updateType and changes only the independent-update flag.
            return SetUpdate(updateType, isIndependentUpdate);
        }

        public Tween SetUpdate(UpdateType updateType, bool isIndependentUpdate = false)
        {
            this.updateType = updateType;
            this.isIndependentUpdate = isIndependentUpdate;
            return this;
        }

        /// <summary>
        /// Hides the base Pause so Lua gets this tween back for chaining.
        /// </summary>
        public new Tween Pause()
        {
            base.Pause();
            return this;
        }
    }

    public class Tweener : Tween
    {
        public bool isFrom, isFromAnimationStart;

        /// <summary>
        /// Only sets the two flags and returns this; isAnimationStart defaults to true.
        /// </summary>
        public Tweener From(bool isAnimationStart = true)
        {
            isFrom = true;
            isFromAnimationStart = isAnimationStart;
            return this;
        }
    }

    // Keeps a path's orientation: look at a point, a transform, or ahead along the path.
    public class TweenerCore : Tweener
    {
        public Vector3? lookAtPosition;
        public Transform lookAtTransform;
        public float lookAhead;
        public Vector3? lookForward, lookUp;

        public TweenerCore SetLookAt(Vector3 lookAtPosition, Vector3? forwardDirection = null, Vector3? up = null)
        {
            return LookAt(lookAtPosition, null, 0, forwardDirection, up);
        }

        public TweenerCore SetLookAt(Transform lookAtTransform, Vector3? forwardDirection = null, Vector3? up = null)
        {
            return LookAt(null, lookAtTransform, 0, forwardDirection, up);
        }

        public TweenerCore SetLookAt(float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            return LookAt(null, null, lookAhead, forwardDirection, up);
        }

        /// <summary>
        /// Every overload writes all five fields, so the last call wins: SetLookAt(transform) after
        /// SetLookAt(point) leaves lookAtPosition null and lookAhead 0, and an omitted forward or
        /// up becomes null.
        /// </summary>
        TweenerCore LookAt(Vector3? position, Transform transform, float ahead, Vector3? forward, Vector3? up)
        {
            lookAtPosition = position;
            lookAtTransform = transform;
            lookAhead = ahead;
            lookForward = forward;
            lookUp = up;
            return this;
        }
    }

    // The live Spark tweens; App.OnUpdate advances them once a frame.
    public static class TweenManager
    {
        /// <summary>
        /// One runner for the whole process; Add, Update and KillAll all act on it.
        /// </summary>
        static readonly TweenRunner runner = new TweenRunner();

        internal static void Add(Tween t)
        {
            runner.Add(t);
        }

        public static void Update(float deltaTime, float unscaledDeltaTime)
        {
            runner.Update(deltaTime, unscaledDeltaTime);
        }

        /// <summary>
        /// complete is passed straight to the runner, and the returned count comes from it.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            return runner.KillAll(complete);
        }
    }
}
