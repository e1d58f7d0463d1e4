// Stand-in for the game's debug-line renderer (UR.LinePrimitive and its line manager, js5World._lineMgr):
// it keeps its lines and their points and draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace UR
{
	public class LinePrimitive
	{
		public readonly List<Vector3> points = new List<Vector3>();

		public void AddPoint(Vector3 point) { points.Add(point); }

		public void Clear() { points.Clear(); }
	}

	public class LineManager
	{
		public readonly List<LinePrimitive> lines = new List<LinePrimitive>();

		public LinePrimitive SetLine(GameObject owner, Vector3 from, Vector3 to, int vertexCount, float startWidth, float endWidth, Color color)
		{
			LinePrimitive line = new LinePrimitive();
			line.AddPoint(from);
			line.AddPoint(to);
			lines.Add(line);
			return line;
		}
	}
}
