using System;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Modeling;

namespace SolriTo.PinballEngine
{
	/// <summary>
	/// Ball in play, with its swept-sphere collision tests: the ball moves at its velocity for
	/// frameTime seconds, and a contact is given as a fraction of frameTime in [0, 1), with the
	/// unit normal from the surface to the ball and the contact point on the surface.
	/// </summary>
	public class Ball
	{
		// Below this distance of motion into a surface over the sweep, the ball is not moving
		// into it, so that a ball resting on a surface does not touch it again and again.
		const float APPROACH = 0.0001f;
		// A ball within this squared distance of a sphere's surface touches it; deeper inside it
		// is passing through.
		const float SKIN = 0.001f;
		// Farthest that a moving triangle's corner may stray from the triangle's mean motion
		// in one step of the sweep against it
		const float MOVING_STEP = 0.1f;

		float m_radius = 1.0f;
		Model m_model = null;
		Vector m_position = new Vector();
		Vector m_velocity = new Vector();

		public float Radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		/// <summary>
		/// Model drawn for the ball; the ball's position is its model's position.
		/// </summary>
		public Model Model
		{
			get { return m_model; }
			set
			{
				m_model = value;
				m_model.Position.Set(m_position);
				m_position = m_model.Position;
			}
		}

		public Vector Position
		{
			get { return m_position; }
		}

		public Vector Velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; }
		}

		/// <summary>
		/// Contact with a sphere that the ball enters from outside; a ball already inside passes
		/// through it.
		/// </summary>
		public bool CollideWithSphere(Vector center, float radius, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			float time;
			if (!SweepToPoint(center, radius + m_radius, m_velocity * frameTime, false, out time))
				return false;
			Vector normal = (m_position + m_velocity * (frameTime * time) - center).Normalized();
			return Keep(time, normal, center + normal * radius, ref bestTime, ref bestNormal, ref bestPoint);
		}

		/// <summary>
		/// Contact with the mesh's triangles while they move over frameTime from their current
		/// transformed positions to the model's current pose; the contact point is where the
		/// triangle stands at the contact.
		/// </summary>
		public bool CollideWithAnimatedMesh(Mesh mesh, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			bool found = false;
			foreach (Triangle triangle in mesh.Triangles)
				found |= CollideWithMovingTriangle(mesh.GetTransformedPoints(triangle), mesh.GetPosedPoints(triangle), frameTime, ref bestTime, ref bestNormal, ref bestPoint);
			return found;
		}

		/// <summary>
		/// Contact with a triangle whose corners go in straight lines from start to end over
		/// frameTime. The frame is cut into steps in which the corners stray less than
		/// MOVING_STEP from their mean motion; in each step the triangle is taken as moving by
		/// that mean, and the ball is swept against it relative to that motion. A triangle that
		/// is only translated, or still, takes one exact step.
		/// </summary>
		bool CollideWithMovingTriangle(Vector[] start, Vector[] end, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			Vector move = m_velocity * frameTime;
			Vector[] motion = new Vector[3];
			for (int i = 0; i < 3; i++)
				motion[i] = end[i] - start[i];
			Vector mean = (motion[0] + motion[1] + motion[2]) / 3.0f;
			float stray = 0.0f;
			for (int i = 0; i < 3; i++)
				stray = System.Math.Max(stray, (motion[i] - mean).Length);
			int steps = 1 + (int)(stray / MOVING_STEP);

			for (int step = 0; step < steps; step++)
			{
				// The triangle where it stands at the step's start, shifted so that the ball
				// stands at its own start
				float from = (float)step / steps;
				Vector shift = move * from;
				Vector[] points = new Vector[3];
				for (int i = 0; i < 3; i++)
					points[i] = start[i] + motion[i] * from - shift;

				float time = 1.0f;
				Vector normal = null, point = null;
				if (CollideWithTriangle(points, (move - mean) / steps, ref time, ref normal, ref point))
					return Keep((step + time) / steps, normal, point + shift + mean * (time / steps), ref bestTime, ref bestNormal, ref bestPoint);
			}
			return false;
		}

		/// <summary>
		/// Contact with a two-sided triangle: its face, its edges or its corners.
		/// </summary>
		public bool CollideWithTriangle(Vector[] points, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			return CollideWithTriangle(points, m_velocity * frameTime, ref bestTime, ref bestNormal, ref bestPoint);
		}

		/// <summary>
		/// Contact with a still triangle while the ball moves by move.
		/// </summary>
		bool CollideWithTriangle(Vector[] points, Vector move, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			Vector normal = (points[1] - points[0]).Cross(points[2] - points[0]);
			if (normal.Length == 0.0f)
				return false;
			normal = normal.Normalized();

			// The face is seen from the ball's side.
			float distance = (m_position - points[0]) ^ normal;
			if (distance < 0.0f)
			{
				normal = normal * -1.0f;
				distance = -distance;
			}
			float approach = move ^ normal;
			if (distance >= m_radius && approach > -APPROACH)
				return false;

			if (approach < -APPROACH)
			{
				float time = distance < m_radius ? 0.0f : (distance - m_radius) / -approach;
				Vector point = m_position + move * time - normal * (distance + approach * time);
				if (time < 1.0f && IsInside(point, points, normal))
					return Keep(time, normal, point, ref bestTime, ref bestNormal, ref bestPoint);
			}

			bool found = false;
			for (int i = 0; i < 3; i++)
			{
				Vector a = points[i], b = points[(i + 1) % 3];
				float time;
				if (SweepToPoint(a, m_radius, move, true, out time))
					found |= KeepClosest(time, move, a, ref bestTime, ref bestNormal, ref bestPoint);
				if (SweepToEdge(a, b, move, out time))
				{
					// Closest point of the edge to the ball at the contact
					Vector edge = b - a;
					Vector center = m_position + move * time;
					found |= KeepClosest(time, move, a + edge * (((center - a) ^ edge) / (edge ^ edge)), ref bestTime, ref bestNormal, ref bestPoint);
				}
			}
			return found;
		}

		/// <summary>
		/// True when the point of the triangle's plane lies in the triangle.
		/// </summary>
		static bool IsInside(Vector point, Vector[] points, Vector normal)
		{
			int positive = 0, negative = 0;
			for (int i = 0; i < 3; i++)
			{
				float side = (points[(i + 1) % 3] - points[i]).Cross(point - points[i]) ^ normal;
				if (side > 0.0f) positive++;
				if (side < 0.0f) negative++;
			}
			return positive == 0 || negative == 0;
		}

		/// <summary>
		/// Earliest time when the ball's center comes within distance of the point. A ball that
		/// starts within it touches at once when embedded is true, and passes through otherwise.
		/// </summary>
		bool SweepToPoint(Vector point, float distance, Vector move, bool embedded, out float time)
		{
			time = 0.0f;
			Vector offset = m_position - point;
			float b = offset ^ move;
			float c = (offset ^ offset) - distance * distance;
			if (b > -APPROACH * offset.Length)
				return false;
			if (c <= SKIN)
				return embedded || c >= -SKIN;

			float a = move ^ move;
			float discriminant = b * b - a * c;
			if (discriminant < 0.0f)
				return false;
			time = (-b - (float)System.Math.Sqrt(discriminant)) / a;
			return time < 1.0f;
		}

		/// <summary>
		/// Earliest time when the ball touches the edge between its two ends (the ends are
		/// tested as points).
		/// </summary>
		bool SweepToEdge(Vector a, Vector b, Vector move, out float time)
		{
			time = 0.0f;
			Vector edge = b - a, offset = m_position - a;
			float edgeLength2 = edge ^ edge, edgeMove = edge ^ move, edgeOffset = edge ^ offset;
			// Quadratic of the distance to the edge's line, taken across the edge
			float qa = edgeLength2 * (move ^ move) - edgeMove * edgeMove;
			float qb = edgeLength2 * (move ^ offset) - edgeMove * edgeOffset;
			float qc = edgeLength2 * ((offset ^ offset) - m_radius * m_radius) - edgeOffset * edgeOffset;
			float lineDistance = (float)System.Math.Sqrt(System.Math.Max(qc / edgeLength2 + m_radius * m_radius, 0.0f));
			if (qb > -APPROACH * edgeLength2 * lineDistance)
				return false;

			if (qc > 0.0f)
			{
				float discriminant = qb * qb - qa * qc;
				if (qa == 0.0f || discriminant < 0.0f)
					return false;
				time = (-qb - (float)System.Math.Sqrt(discriminant)) / qa;
			}
			float along = (edgeOffset + edgeMove * time) / edgeLength2;
			return time < 1.0f && along >= 0.0f && along <= 1.0f;
		}

		/// <summary>
		/// Keeps a contact with the closest point of a feature; the normal points from it to the
		/// ball's center at the contact.
		/// </summary>
		bool KeepClosest(float time, Vector move, Vector point, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			Vector normal = m_position + move * time - point;
			if (normal.Length == 0.0f)
				return false;
			return Keep(time, normal.Normalized(), point, ref bestTime, ref bestNormal, ref bestPoint);
		}

		static bool Keep(float time, Vector normal, Vector point, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			if (time >= bestTime)
				return false;
			bestTime = time;
			bestNormal = normal;
			bestPoint = point;
			return true;
		}
	}
}
