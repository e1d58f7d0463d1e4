// Stand-in for UnityEngine.Bounds (engine not rebuilt; plain, see README)
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 _center;
		Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

		/// <summary>
		/// These properties are read-only here and there is no extents property; Unity's Bounds
		/// lets center, size, extents, min and max be set.
		/// </summary>
		public Vector3 center { get { return _center; } }
		public Vector3 size { get { return _extents * 2f; } }
		public Vector3 min { get { return _center - _extents; } }
		public Vector3 max { get { return _center + _extents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}

		// Slab test as Unity does it: distance is where the ray enters the box (negative when it starts inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 p = _center - ray.origin;
			Vector3 dir = ray.direction;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float f = 1f / dir[i];
				float t0 = (p[i] + _extents[i]) * f;
				float t1 = (p[i] - _extents[i]) * f;
				if (!(t0 < t1))
				{
					float t = t0; t0 = t1; t1 = t;
				}
				if (t0 > tmin) tmin = t0;
				if (t1 < tmax) tmax = t1;
				if (tmin > tmax || tmax < 0f)
					return false;
			}
			distance = tmin;
			return true;
		}
	}
}
