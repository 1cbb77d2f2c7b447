// Stand-in for the Unity engine: Rect (GUI/screen rectangles) and RectOffset (paddings, borders, margins).
namespace UnityEngine
{
    public struct Rect
    {
        float m_XMin;
        float m_YMin;
        float m_Width;
        float m_Height;

        public Rect(float left, float top, float width, float height) { m_XMin = left; m_YMin = top; m_Width = width; m_Height = height; }
        public Rect(Rect source) { m_XMin = source.m_XMin; m_YMin = source.m_YMin; m_Width = source.m_Width; m_Height = source.m_Height; }

        public static Rect MinMaxRect(float left, float top, float right, float bottom) { return new Rect(left, top, right - left, bottom - top); }

        public float x { get { return m_XMin; } set { m_XMin = value; } }
        public float y { get { return m_YMin; } set { m_YMin = value; } }
        public float width { get { return m_Width; } set { m_Width = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }

        /// <summary>
        /// Read-only here; in Unity position can also be set, which moves the rect without changing
        /// its size.
        /// </summary>
        public Vector2 position { get { return new Vector2(m_XMin, m_YMin); } }
        public Vector2 center
        {
            get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); }
        }

        public float xMin { get { return m_XMin; } }
        public float yMin { get { return m_YMin; } }
        public float xMax { get { return m_Width + m_XMin; } }
        public float yMax { get { return m_Height + m_YMin; } }

        // Min edges inclusive, max edges exclusive.
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        }
        public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

        public override bool Equals(object other)
        {
            if (!(other is Rect)) return false;
            Rect r = (Rect)other;
            return x.Equals(r.x) && y.Equals(r.y) && width.Equals(r.width) && height.Equals(r.height);
        }
        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        }

        public override string ToString() { return ToString("F2"); }
        public string ToString(string format)
        {
            return "(x:" + Mathf.Format(x, format) + ", y:" + Mathf.Format(y, format) + ", width:" + Mathf.Format(width, format) + ", height:" + Mathf.Format(height, format) + ")";
        }
    }

    // A class (reference type) in Unity: GUIStyle.padding etc. hand out shared instances.
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }

        // Copy for engine code that must not share an instance (e.g. copying a GUIStyle).
        internal RectOffset Clone() { return new RectOffset(left, right, top, bottom); }

        public override string ToString() { return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")"; }
    }
}
