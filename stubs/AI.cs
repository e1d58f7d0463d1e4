// Stand-in for UnityEngine.AI navigation, plain: the whole floor is walkable, an agent walks straight to its destination
using System;

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		[NonSerialized] Vector3 _destination;
		[NonSerialized] bool _hasPath;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		public bool isStopped { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public Vector3 velocity { get; set; }

		public Vector3 destination { get { return _destination; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 target)
		{
			if (!isOnNavMesh) return false;
			_destination = target;
			_hasPath = true;
			return true;
		}
		/// <summary>
		/// Any active, enabled agent counts as on the mesh here, unlike Unity, which checks against
		/// the baked NavMesh.
		/// </summary>
		public bool isOnNavMesh { get { return isActiveAndEnabled; } }
		public void ResetPath() { _hasPath = false; velocity = Vector3.zero; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }

		static Vector3 Flat(Vector3 v) { v.y = 0f; return v; }

		// on the level of its current y, at speed, turning to face the way it goes
		internal void Advance(float dt)
		{
			velocity = Vector3.zero;
			if (!_hasPath || isStopped) return;
			Vector3 to = Flat(_destination - transform.position);
			float dist = to.magnitude;
			if (dist <= stoppingDistance || dist == 0f) return;
			Vector3 dir = to / dist;
			float step = Math.Min(speed * dt, dist);
			velocity = dir * (step / dt);
			if (updatePosition) transform.position += dir * step;
			if (updateRotation) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		// every point is on the mesh
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			// This ignores maxDistance and areaMask; Unity returns false when no mesh lies within
			// maxDistance.
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	/// <summary>
	/// The obstacle is empty here, so it blocks and carves nothing, unlike Unity's.
	/// </summary>
	public class NavMeshObstacle : Behaviour { }
}
