// Stand-in for the Unity engine: GUIUtility (the GUI matrix helpers) and the 2D matrix the recorded GUI uses.
namespace UnityEngine
{
	public class GUIUtility
	{
		// As Unity: GUI.matrix = T(pivot) * R(angle) * T(-pivot) * GUI.matrix, the pivot taken in the current group.
		// Recorded rects are the bounding boxes of the transformed rects.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GuiFrame.Origin;
			double rad = angle * System.Math.PI / 180.0, cos = System.Math.Cos(rad), sin = System.Math.Sin(rad);
			GuiFrame.matrix = GuiMatrix.AroundPivot(cos, sin, -sin, cos, p) * GuiFrame.matrix;
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GuiFrame.Origin;
			GuiFrame.matrix = GuiMatrix.AroundPivot(scale.x, 0, 0, scale.y, p) * GuiFrame.matrix;
		}
	}

	/// <summary>A 2D affine matrix: x' = a*x + c*y + tx, y' = b*x + d*y + ty (doubles, snapped to whole values when
	/// within rounding error, so a scale followed by its inverse gives back exactly the identity).</summary>
	internal struct GuiMatrix
	{
		public double a, b, c, d, tx, ty;

		public GuiMatrix(double a, double b, double c, double d, double tx, double ty)
		{
			this.a = Snap(a, 1e-5); this.b = Snap(b, 1e-5); this.c = Snap(c, 1e-5); this.d = Snap(d, 1e-5);
			this.tx = Snap(tx, 1e-3); this.ty = Snap(ty, 1e-3);
		}
		static double Snap(double v, double eps) { double r = System.Math.Round(v); return System.Math.Abs(v - r) < eps ? r : v; }

		public static readonly GuiMatrix identity = new GuiMatrix(1, 0, 0, 1, 0, 0);
		public bool IsIdentity { get { return a == 1 && b == 0 && c == 0 && d == 1 && tx == 0 && ty == 0; } }

		// (a b c d as in the header) applied around the pivot p: T(p) * L * T(-p).
		public static GuiMatrix AroundPivot(double a, double b, double c, double d, Vector2 p)
		{
			return new GuiMatrix(a, b, c, d, p.x - (a * p.x + c * p.y), p.y - (b * p.x + d * p.y));
		}

		public static GuiMatrix operator *(GuiMatrix l, GuiMatrix r)
		{
			return new GuiMatrix(l.a * r.a + l.c * r.b, l.b * r.a + l.d * r.b, l.a * r.c + l.c * r.d, l.b * r.c + l.d * r.d,
				l.a * r.tx + l.c * r.ty + l.tx, l.b * r.tx + l.d * r.ty + l.ty);
		}

		public Vector2 Apply(Vector2 p) { return new Vector2((float)(a * p.x + c * p.y + tx), (float)(b * p.x + d * p.y + ty)); }

		// The axis-aligned bounding box of the transformed rect.
		public Rect Apply(Rect r)
		{
			if (IsIdentity) return r;
			Vector2 p1 = Apply(new Vector2(r.xMin, r.yMin)), p2 = Apply(new Vector2(r.xMax, r.yMin));
			Vector2 p3 = Apply(new Vector2(r.xMin, r.yMax)), p4 = Apply(new Vector2(r.xMax, r.yMax));
			float x0 = Mathf.Min(Mathf.Min(p1.x, p2.x), Mathf.Min(p3.x, p4.x)), x1 = Mathf.Max(Mathf.Max(p1.x, p2.x), Mathf.Max(p3.x, p4.x));
			float y0 = Mathf.Min(Mathf.Min(p1.y, p2.y), Mathf.Min(p3.y, p4.y)), y1 = Mathf.Max(Mathf.Max(p1.y, p2.y), Mathf.Max(p3.y, p4.y));
			return Rect.MinMaxRect(x0, y0, x1, y1);
		}
	}
}
