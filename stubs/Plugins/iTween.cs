// Stand-in for the iTween tweening plug-in: MoveTo, ScaleTo and RotateTo, with a hash or with target and
// time. A tween moves its object toward the target each frame over its time (unscaled with
// ignoretimescale, local with islocal) with its easing, replaces a running tween of the same kind on
// that object (one that has taken a step; two begun in the same frame both run, the later one on top;
// the same tween asked for again while it runs, as from an Update, goes on undisturbed), and ends
// exactly on the target.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace ITween
{
    public class iTween : MonoBehaviour
    {
        public enum EaseType { linear, easeOutExpo, easeInElastic, easeOutElastic }

        string kind;
        Vector3 from, to;
        float duration, elapsed;
        bool unscaled, local, running;
        EaseType ease = EaseType.easeOutExpo;

        public static Hashtable Hash(params object[] args)
        {
            var h = new Hashtable();
            for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
            return h;
        }

        public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
        public static void MoveTo(GameObject target, Hashtable args) => Begin(target, "move", "position", args);
        public static void ScaleTo(GameObject target, Hashtable args) => Begin(target, "scale", "scale", args);
        public static void RotateTo(GameObject target, Vector3 rotation, float time) => Begin(target, "rotate", "rotation", Hash("rotation", rotation, "time", time));

        static void Begin(GameObject target, string kind, string key, Hashtable args)
        {
            object value = args[key], easing = args["easetype"];
            bool local = args["islocal"] is bool l && l, unscaled = args["ignoretimescale"] is bool u && u;
            float duration = Convert.ToSingle(args["time"] ?? 1f);
            EaseType ease = easing is EaseType e ? e : easing is string s ? (EaseType)Enum.Parse(typeof(EaseType), s) : EaseType.easeOutExpo;
            Vector3 to = value is Transform tr ? (kind == "move" ? tr.position : tr.eulerAngles) : (Vector3)value;
            foreach (Component c in target.components.ToList())
            {
                if (!(c is iTween t) || t.kind != kind || !t.running) continue;
                if (t.to == to && t.duration == duration && t.local == local && t.ease == ease) return;
                t.kind = null;
                Destroy(t);
            }
            iTween tween = target.AddComponent<iTween>();
            tween.kind = kind; tween.local = local; tween.unscaled = unscaled;
            tween.duration = duration; tween.ease = ease; tween.to = to;
            tween.from = tween.Current;
        }

        Vector3 Current
        {
            get
            {
                Transform t = transform;
                if (kind == "scale") return t.localScale;
                if (kind == "rotate") return local ? t.localEulerAngles : t.eulerAngles;
                return local ? t.localPosition : t.position;
            }
            set
            {
                Transform t = transform;
                if (kind == "scale") t.localScale = value;
                else if (kind == "rotate") { if (local) t.localEulerAngles = value; else t.eulerAngles = value; }
                else if (local) t.localPosition = value;
                else t.position = value;
            }
        }

        void Update()
        {
            if (kind == null) return;
            running = true;
            elapsed += unscaled ? Engine.Step : Time.deltaTime;
            float p = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            if (p >= 1)
            {
                Current = to;
                Destroy(this);
                return;
            }
            if (kind == "rotate") Current = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), Eased(p)).eulerAngles;
            else Current = Vector3.LerpUnclamped(from, to, Eased(p));
        }

        float Eased(float p)
        {
            const double c = 2 * Math.PI / 3;
            switch (ease)
            {
                case EaseType.linear: return p;
                case EaseType.easeInElastic: return p <= 0 ? 0 : (float)(-Math.Pow(2, 10 * p - 10) * Math.Sin((p * 10 - 10.75) * c));
                case EaseType.easeOutElastic: return p <= 0 ? 0 : (float)(Math.Pow(2, -10 * p) * Math.Sin((p * 10 - 0.75) * c) + 1);
                default: return (float)(1 - Math.Pow(2, -10 * p));
            }
        }
    }
}
