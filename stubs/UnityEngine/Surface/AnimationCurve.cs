// Stands in for the Unity engine: Keyframe, AnimationCurve (Hermite between keys), Gradient.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        float _time, _value, _inTangent, _outTangent;
        int _tangentMode;

        public Keyframe(float time, float value) { _time = time; _value = value; _inTangent = 0f; _outTangent = 0f; _tangentMode = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            _time = time; _value = value; _inTangent = inTangent; _outTangent = outTangent; _tangentMode = 0;
        }

        public float time { get { return _time; } set { _time = value; } }
        public float value { get { return _value; } set { _value = value; } }
        public float inTangent { get { return _inTangent; } set { _inTangent = value; } }
        public float outTangent { get { return _outTangent; } set { _outTangent = value; } }
        public int tangentMode { get { return _tangentMode; } set { _tangentMode = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
            set
            {
                _keys = new List<Keyframe>(value ?? new Keyframe[0]);
                _keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return _keys.Count; } }
        public Keyframe this[int index] { get { return _keys[index]; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < _keys.Count; i++)
            {
                if (_keys[i].time == key.time) return -1;
                if (_keys[i].time > key.time) { _keys.Insert(i, key); return i; }
            }
            _keys.Add(key);
            return _keys.Count - 1;
        }

        /// Adds a key with smooth tangents (the slope through its neighbours).
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i >= 0 && _keys.Count > 1)
            {
                Keyframe k = _keys[i];
                float m;
                if (i == 0) m = Slope(_keys[0], _keys[1]);
                else if (i == _keys.Count - 1) m = Slope(_keys[i - 1], _keys[i]);
                else m = 0.5f * Slope(_keys[i - 1], _keys[i]) + 0.5f * Slope(_keys[i], _keys[i + 1]);
                k.inTangent = m;
                k.outTangent = m;
                _keys[i] = k;
            }
            return i;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dx = b.time - a.time;
            return Math.Abs(dx) > 1E-05f ? (b.value - a.value) / dx : 0f;
        }

        public void RemoveKey(int index) { _keys.RemoveAt(index); }

        public int MoveKey(int index, Keyframe key)
        {
            _keys.RemoveAt(index);
            return AddKey(key);
        }

        public float Evaluate(float time)
        {
            int n = _keys.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= _keys[0].time) return _keys[0].value;
            if (time >= _keys[n - 1].time) return _keys[n - 1].value;
            int i = 0;
            while (time >= _keys[i + 1].time) i++;
            Keyframe a = _keys[i], b = _keys[i + 1];
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float dx = b.time - a.time;
            float t = (time - a.time) / dx;
            float t2 = t * t, t3 = t2 * t;
            float m0 = a.outTangent * dx, m1 = b.inTangent * dx;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * m1;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        /// Linear blend between the keys either side of time.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            GradientColorKey[] ck = colorKeys;
            if (ck.Length > 0)
            {
                c = ck[0].color;
                for (int i = 0; i < ck.Length; i++)
                {
                    if (time >= ck[i].time) c = ck[i].color;
                    if (i + 1 < ck.Length && time >= ck[i].time && time < ck[i + 1].time)
                    {
                        c = Color.Lerp(ck[i].color, ck[i + 1].color, (time - ck[i].time) / (ck[i + 1].time - ck[i].time));
                        break;
                    }
                }
            }
            GradientAlphaKey[] ak = alphaKeys;
            float a = 1f;
            if (ak.Length > 0)
            {
                a = ak[0].alpha;
                for (int i = 0; i < ak.Length; i++)
                {
                    if (time >= ak[i].time) a = ak[i].alpha;
                    if (i + 1 < ak.Length && time >= ak[i].time && time < ak[i + 1].time)
                    {
                        a = Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, (time - ak[i].time) / (ak[i + 1].time - ak[i].time));
                        break;
                    }
                }
            }
            c.a = a;
            return c;
        }
    }
}
