// Stand-in for DOTween (DG.Tweening): not the library; DOTweenAnimation over the small tween engine in Tween.cs.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using V4 = System.Numerics.Vector4;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public Tween tween;
    }

    // Advances DOTween's tweens every frame of the engine's loop.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.runner.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}

namespace DG.Tweening
{
    // Tweens a value of up to four floats from the getter's value at start (or a From value) toward an end value.
    public class Tweener : Tween
    {
        readonly Func<V4> get;
        readonly Action<V4> set;
        V4 from, to;
        bool fromKnown;
        internal bool shortAngles;

        internal Tweener(Func<V4> get, Action<V4> set, V4 to, float duration)
        {
            this.get = get;
            this.set = set;
            this.to = to;
            this.duration = duration;
        }

        public Tweener From(bool isRelative = false)
        {
            V4 cur = get();
            from = isRelative ? cur + to : to;
            to = cur;
            fromKnown = true;
            this.isRelative = false;
            set(from);
            return this;
        }

        protected override void Setup()
        {
            if (fromKnown)
                return;
            fromKnown = true;
            from = get();
            if (isRelative)
                to += from;
            if (shortAngles)
            {
                V4 d = to - from;
                to = from + new V4(Wrap(d.X), Wrap(d.Y), Wrap(d.Z), 0);
            }
        }

        static float Wrap(float a)
        {
            a %= 360;
            return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
        }

        protected override void Apply(float eased, int loop)
        {
            set(from + (to - from) * (loop + eased));
        }
    }

    public static class DOTween
    {
        internal static readonly TweenRunner runner = new TweenRunner();
        static DOTweenComponent driver;

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            runner.Add(t);
        }

        internal static void Each(object target, string id, Action<Tween> f)
        {
            runner.Find(target, id).ForEach(f);
        }

        public static int KillAll(bool complete = false)
        {
            return runner.KillAll(complete);
        }
    }

    public class DOTweenAnimation : ABSAnimationComponent
    {
        public enum AnimationType
        {
            None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text,
            PunchPosition, PunchRotation, PunchScale, ShakePosition, ShakeRotation, ShakeScale,
            CameraAspect, CameraBackgroundColor, CameraFieldOfView, CameraOrthoSize, CameraPixelRect, CameraRect,
            UIWidthHeight
        }

        public enum TargetType
        {
            Unset, Camera, CanvasGroup, Image, Light, RectTransform, Renderer, SpriteRenderer, Rigidbody, Rigidbody2D,
            Text, Transform, tk2dBaseSprite, tk2dTextMesh, TextMeshPro, TextMeshProUGUI
        }

        public bool targetIsSelf = true, tweenTargetIsTargetGO = true;
        public GameObject targetGO;
        public float delay, duration = 1;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public LoopType loopType;
        public int loops = 1;
        public string id = "";
        public bool isRelative, isFrom, isIndependentUpdate, autoKill = true, isActive = true, isValid;
        public Component target;
        public AnimationType animationType;
        public TargetType targetType, forcedTargetType;
        public bool autoPlay = true, useTargetAsV3;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1, 1, 1, 1);
        public string endValueString = "";
        public Rect endValueRect;
        public Transform endValueTransform;
        public bool optionalBool0;
        public float optionalFloat0;
        public int optionalInt0;
        public RotateMode optionalRotationMode;
        public ScrambleMode optionalScrambleMode;
        public string optionalString;

        int playCount = -1;
        bool created;

        void Awake()
        {
            if (!isActive || !isValid)
                return;
            if (animationType != AnimationType.Move || !useTargetAsV3)
            {
                CreateTween();
                created = true;
            }
        }

        void Start()
        {
            if (created || !isActive || !isValid)
                return;
            CreateTween();
            created = true;
        }

        void OnDestroy()
        {
            if (tween != null && tween.IsActive())
                tween.Kill();
            tween = null;
        }

        public void CreateTween()
        {
            if (target == null)
            {
                Debug.LogWarning(gameObject.name + ": DOTweenAnimation has no target");
                return;
            }
            if (forcedTargetType != TargetType.Unset)
                targetType = forcedTargetType;
            if (targetType == TargetType.Unset)
                targetType = TypeToDOTargetType(target.GetType());
            Transform tr = target.transform;
            Tweener t = null;
            // Only Move, LocalMove, Rotate, LocalRotate, Scale, Color and Fade build a tween in
            // this stub; PunchPosition, ShakeScale, Text, the Camera kinds, UIWidthHeight and the
            // rest leave t null and nothing happens, whereas DOTween's DOTweenAnimation creates
            // tweens for them.
            switch (animationType)
            {
                case AnimationType.Move:
                    if (useTargetAsV3)
                    {
                        isRelative = false;
                        endValueV3 = endValueTransform != null ? endValueTransform.position : Vector3.zero;
                    }
                    t = Of(() => tr.position, v => tr.position = v, endValueV3);
                    break;
                case AnimationType.LocalMove:
                    t = Of(() => tr.localPosition, v => tr.localPosition = v, endValueV3);
                    break;
                case AnimationType.Rotate:
                    t = Of(() => tr.eulerAngles, v => tr.eulerAngles = v, endValueV3);
                    t.shortAngles = optionalRotationMode == RotateMode.Fast;
                    break;
                case AnimationType.LocalRotate:
                    t = Of(() => tr.localEulerAngles, v => tr.localEulerAngles = v, endValueV3);
                    t.shortAngles = optionalRotationMode == RotateMode.Fast;
                    break;
                case AnimationType.Scale:
                    t = Of(() => tr.localScale, v => tr.localScale = v, optionalBool0 ? Vector3.one * endValueFloat : endValueV3);
                    break;
                case AnimationType.Color:
                case AnimationType.Fade:
                    isRelative = false;
                    t = ColorTween(animationType == AnimationType.Fade);
                    break;
            }
            if (t == null)
                return;
            tween = t;
            if (isFrom)
                t.From(isRelative);
            else
                t.isRelative = isRelative;
            t.target = gameObject;
            t.delay = delay;
            t.loops = loops == 0 ? 1 : Math.Max(loops, -1);
            t.loopType = loopType;
            t.autoKill = autoKill;
            t.onKill = () => { if (tween == t) tween = null; };
            t.easeType = easeType;
            if (!string.IsNullOrEmpty(id))
                t.id = id;
            t.isIndependentUpdate = isIndependentUpdate;
            if (!autoPlay)
                t.Pause();
            DOTween.Add(t);
        }

        Tweener Of(Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return new Tweener(() => { Vector3 v = get(); return new V4(v.x, v.y, v.z, 0); }, v => set(new Vector3(v.X, v.Y, v.Z)),
                new V4(end.x, end.y, end.z, 0), duration);
        }

        Tweener ColorTween(bool alphaOnly)
        {
            Func<Color> get;
            Action<Color> set;
            if (target is Graphic g)
            {
                get = () => g.color;
                set = c => g.color = c;
            }
            else if (target is SpriteRenderer sr)
            {
                get = () => sr.color;
                set = c => sr.color = c;
            }
            else if (target is Renderer r)
            {
                get = () => r.material.color;
                set = c => r.material.color = c;
            }
            else if (alphaOnly && target is CanvasGroup cg)
            {
                return new Tweener(() => new V4(cg.alpha, 0, 0, 0), v => cg.alpha = v.X, new V4(endValueFloat, 0, 0, 0), duration);
            }
            else
            {
                // Any other target, such as a Light, gives no tween in this stub, whereas DOTween
                // tweens a Light's color and, for Fade, its intensity.
                return null;
            }
            if (alphaOnly)
                return new Tweener(() => new V4(get().a, 0, 0, 0), v => { Color c = get(); c.a = v.X; set(c); },
                    new V4(endValueFloat, 0, 0, 0), duration);
            Color e = endValueColor;
            return new Tweener(() => { Color c = get(); return new V4(c.r, c.g, c.b, c.a); }, v => set(new Color(v.X, v.Y, v.Z, v.W)),
                new V4(e.r, e.g, e.b, e.a), duration);
        }

        public void DOPlay() { DOTween.Each(gameObject, null, t => t.Play()); }
        public void DOPlayBackwards() { DOTween.Each(gameObject, null, t => t.PlayBackwards()); }
        public void DOPlayForward() { DOTween.Each(gameObject, null, t => t.PlayForward()); }
        public void DOPause() { DOTween.Each(gameObject, null, t => t.Pause()); }
        public void DOTogglePause() { DOTween.Each(gameObject, null, t => t.TogglePause()); }
        public void DOComplete() { DOTween.Each(gameObject, null, t => t.Complete()); }

        public void DORewind()
        {
            playCount = -1;
            DOTween.Each(gameObject, null, t => t.Rewind());
        }

        public void DORestart(bool fromHere = false)
        {
            playCount = -1;
            if (tween == null)
                return;
            if (fromHere && isRelative)
            {
                tween.Kill();
                CreateTween();
            }
            DOTween.Each(gameObject, null, t => t.Restart());
        }

        public void DOKill()
        {
            DOTween.Each(gameObject, null, t => t.Kill());
            tween = null;
        }

        public void DOPlayById(string id) { DOTween.Each(gameObject, id, t => t.Play()); }
        public void DOPlayAllById(string id) { DOTween.Each(null, id, t => t.Play()); }
        public void DOPauseAllById(string id) { DOTween.Each(null, id, t => t.Pause()); }
        public void DOPlayBackwardsById(string id) { DOTween.Each(gameObject, id, t => t.PlayBackwards()); }
        public void DOPlayBackwardsAllById(string id) { DOTween.Each(null, id, t => t.PlayBackwards()); }
        public void DOPlayForwardById(string id) { DOTween.Each(gameObject, id, t => t.PlayForward()); }
        public void DOPlayForwardAllById(string id) { DOTween.Each(null, id, t => t.PlayForward()); }

        public void DORewindAllById(string id)
        {
            playCount = -1;
            DOTween.Each(null, id, t => t.Rewind());
        }

        public void DORestartById(string id)
        {
            playCount = -1;
            DOTween.Each(gameObject, id, t => t.Restart());
        }

        public void DORestartAllById(string id)
        {
            playCount = -1;
            DOTween.Each(null, id, t => t.Restart());
        }

        public void DOPlayNext()
        {
            DOTweenAnimation[] anims = GetComponents<DOTweenAnimation>();
            while (playCount < anims.Length - 1)
            {
                playCount++;
                Tween t = anims[playCount].tween;
                if (t != null && !t.IsPlaying() && !t.IsComplete())
                {
                    t.Play();
                    break;
                }
            }
        }

        public void DORewindAndPlayNext()
        {
            playCount = -1;
            DOTween.Each(gameObject, null, t => t.Rewind());
            DOPlayNext();
        }

        public List<Tween> GetTweens()
        {
            return DOTween.runner.Find(gameObject, null);
        }

        public Tween CreateEditorPreview()
        {
            if (Application.isPlaying)
                return null;
            CreateTween();
            return tween;
        }

        public static TargetType TypeToDOTargetType(Type t)
        {
            string name = t.Name;
            if (name.Contains("Renderer") && name != "SpriteRenderer")
                name = "Renderer";
            return Enum.TryParse(name, out TargetType type) ? type : TargetType.Unset;
        }
    }
}
