// Stands in for the Unity engine: Rect, Bounds, Resolution, Space, Random.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        float _x, _y, _width, _height;

        public Rect(float x, float y, float width, float height) { _x = x; _y = y; _width = width; _height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public float x { get { return _x; } set { _x = value; } }
        public float y { get { return _y; } set { _y = value; } }
        public float width { get { return _width; } set { _width = value; } }
        public float height { get { return _height; } set { _height = value; } }
        public Vector2 position { get { return new Vector2(_x, _y); } set { _x = value.x; _y = value.y; } }
        public Vector2 size { get { return new Vector2(_width, _height); } set { _width = value.x; _height = value.y; } }
        public Vector2 center { get { return new Vector2(_x + _width / 2f, _y + _height / 2f); } set { _x = value.x - _width / 2f; _y = value.y - _height / 2f; } }
        public float xMin { get { return _x; } set { float m = xMax; _x = value; _width = m - _x; } }
        public float yMin { get { return _y; } set { float m = yMax; _y = value; _height = m - _y; } }
        public float xMax { get { return _width + _x; } set { _width = value - _x; } }
        public float yMax { get { return _height + _y; } set { _height = value - _y; } }

        public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
        public bool Contains(Vector3 p) { return Contains((Vector2)p); }
        public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height); }
    }

    [Serializable]
    public struct Bounds
    {
        Vector3 _center, _extents;

        public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

        public Vector3 center { get { return _center; } set { _center = value; } }
        public Vector3 extents { get { return _extents; } set { _extents = value; } }
        public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }
        public Vector3 min { get { return _center - _extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return _center + _extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max) { _extents = (max - min) * 0.5f; _center = min + _extents; }
        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }
        public override string ToString() { return string.Format("Center: {0}, Extents: {1}", _center, _extents); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// Seedable: Random.seed / InitState restart a System.Random with that seed.
    public static class Random
    {
        static int _seed = Environment.TickCount;
        static System.Random _rng = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            set { InitState(value); }
        }

        /// <summary>
        /// A given seed replays the same sequence on each run here, but not the numbers Unity gives
        /// for that seed, because the values come from System.Random.
        /// </summary>
        public static void InitState(int seed)
        {
            _seed = seed;
            _rng = new System.Random(seed);
        }

        /// In [0, 1], both ends included.
        public static float value { get { return (float)(_rng.NextInt64(0, (1L << 24) + 1) / (double)(1 << 24)); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// max excluded; with max < min the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max) return min + _rng.Next(max - min);
            if (min > max) return min - _rng.Next(min - max);
            return min;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = _rng.NextDouble() * Math.PI * 2.0, r = Math.Sqrt(_rng.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }
    }
}
