using System;
using System.Collections;
using SolriTo.Graphics;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Modeling;
using SolriTo.Graphics.SpatialIndex;

namespace SolriTo.PinballEngine
{
	/// <summary>
	/// Pinball engine: the table model, its items and the balls, moved frame by frame.
	/// </summary>
	public class Pinball
	{
		// Straight down, in world units per second squared: a flipper shot at power 150 climbs
		// about 110 units along the 3.5 degree table (150² / (2 × 1650 × sin 3.5°)).
		const float GRAVITY = 1650.0f;
		// Share of the normal speed kept by a bounce on the table or on a still item
		const float RESTITUTION = 0.5f;
		// Contacts handled for one ball in one frame
		const int MAX_CONTACTS = 10;

		Model m_model = null;
		PinballItemCollection m_items = new PinballItemCollection();
		BallCollection m_balls = new BallCollection();
		string[] m_nonCollidableMeshes = new string[0];
		Octree m_octree = null;
		PerformanceCounter m_counter = new PerformanceCounter();

		/// <summary>
		/// The table, in world coordinates.
		/// </summary>
		public Model Model
		{
			get { return m_model; }
			set { m_model = value; }
		}

		public PinballItemCollection Items
		{
			get { return m_items; }
		}

		public BallCollection Balls
		{
			get { return m_balls; }
		}

		public PinballItem this[string name]
		{
			get { return m_items[name]; }
		}

		/// <summary>
		/// Index of the table's collidable triangles, built by Initialize.
		/// </summary>
		public Octree Octree
		{
			get { return m_octree; }
		}

		/// <summary>
		/// Table meshes that are drawn but never collided with.
		/// </summary>
		public void SetNonCollidableMeshes(string[] names)
		{
			m_nonCollidableMeshes = names;
		}

		/// <summary>
		/// Builds the index of the table's collidable triangles.
		/// </summary>
		public void Initialize()
		{
			ArrayList triangles = new ArrayList();
			foreach (Mesh mesh in m_model.Meshes)
			{
				if (Array.IndexOf(m_nonCollidableMeshes, mesh.Name) >= 0)
					continue;
				foreach (Triangle triangle in mesh.Triangles)
					triangles.Add(mesh.GetTransformedPoints(triangle));
			}
			m_octree = new Octree(triangles);
		}

		public void Start()
		{
			m_counter.Resume();
		}

		public void Pause()
		{
			m_counter.Pause();
		}

		/// <summary>
		/// Plays the time since the previous frame.
		/// </summary>
		public void Update()
		{
			m_counter.Update();
			Update(m_counter.TimeElapsed);
		}

		/// <summary>
		/// Plays one frame of timeElapsed seconds.
		/// </summary>
		internal void Update(float timeElapsed)
		{
			foreach (PinballItem item in m_items)
				item.PreFrameUpdate(timeElapsed);

			for (int i = 0; i < m_balls.Count; i++)
			{
				m_balls[i].Velocity.Y -= GRAVITY * timeElapsed;
				MoveBall(m_balls[i], timeElapsed);
			}

			foreach (PinballItem item in m_items)
				item.PostFrameUpdate(timeElapsed);

			foreach (Ball ball in m_balls)
				ball.Model.UpdateModelTransform();
		}

		/// <summary>
		/// Moves the ball from contact to contact over the frame. An item that acted on the ball
		/// is not tested again for it in the same frame. A ball caught between surfaces for more
		/// than MAX_CONTACTS contacts stays where the last one left it.
		/// </summary>
		void MoveBall(Ball ball, float timeElapsed)
		{
			ArrayList actedItems = new ArrayList();
			float timeLeft = timeElapsed;
			// Slower into a surface than twice what gravity pushes into it in a frame (this, times
			// the normal's vertical share), the ball stops against it instead of bouncing, so that
			// a ball resting on the table rolls and never sinks, while a wall always bounces it.
			float restSpeed = 2.0f * GRAVITY * timeElapsed;

			for (int contact = 0; contact < MAX_CONTACTS && timeLeft > 0.0f; contact++)
			{
				float bestTime = 1.0f;
				Vector bestNormal = null, bestPoint = null;
				PinballItem bestItem = null;

				BoundingBox box = new BoundingBox();
				Vector end = ball.Position + ball.Velocity * timeLeft;
				box.Adjust(ball.Position - ball.Radius);
				box.Adjust(ball.Position + ball.Radius);
				box.Adjust(end - ball.Radius);
				box.Adjust(end + ball.Radius);

				foreach (Vector[] triangle in m_octree.Query(box))
					ball.CollideWithTriangle(triangle, timeLeft, ref bestTime, ref bestNormal, ref bestPoint);

				foreach (PinballItem item in m_items)
				{
					BoundingBox itemBox = item.BoundingBox;
					if (itemBox != null && itemBox.Intersects(box) && !actedItems.Contains(item) &&
						item.TestCollision(ball, timeLeft, ref bestTime, ref bestNormal, ref bestPoint))
						bestItem = item;
				}

				if (bestNormal == null)
				{
					ball.Position.Set(ball.Position + ball.Velocity * timeLeft);
					break;
				}

				ball.Position.Set(ball.Position + ball.Velocity * (timeLeft * bestTime));
				timeLeft -= timeLeft * bestTime;

				if (bestItem != null && bestItem.ApplyCollisionResponse(ball, bestTime, bestNormal, bestPoint))
					actedItems.Add(bestItem);
				else
				{
					// Bounce: the normal part of the velocity is turned back and damped, the
					// tangential part is kept.
					float normalSpeed = ball.Velocity ^ bestNormal;
					if (normalSpeed < 0.0f)
						ball.Velocity -= (normalSpeed > -restSpeed * System.Math.Abs(bestNormal.Y) ? 1.0f : 1.0f + RESTITUTION) * normalSpeed * bestNormal;

					// A ball that crept into the surface, by motions too small for the sweep to see,
					// is set back on it, so that it never sinks.
					float depth = ball.Radius - ((ball.Position - bestPoint) ^ bestNormal);
					if (depth > 0.0f)
						ball.Position.Set(ball.Position + bestNormal * depth);
				}
			}
		}
	}
}
