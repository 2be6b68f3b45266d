/*
 * Removes balls that reach a sphere. A hit stops the ball, queues it and raises Hit, and
 * PostFrameUpdate then deletes every queued ball from the pinball's ball list.
 */
using System;
using System.Collections;
using SolriTo.Graphics.Modeling;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Rendering;
using SolriTo.PinballEngine;

namespace SolriTo.PinballDemo
{
	public class KillPoint : PinballItem
	{
		public event EventHandler Hit;
		
		float m_radius = 1.0f;
		Vector m_position = null;
		/// <summary>
		/// Balls hit since the last PostFrameUpdate. Removal waits until then so the pinball's ball
		/// list is not changed while the frame's collisions are being handled.
		/// </summary>
		ArrayList m_collidedBalls = new ArrayList();
		BoundingBox m_box = new BoundingBox();
		
		public KillPoint(Pinball pinball, string name, Vector position, float radius) : 
			base(pinball, name)
		{
			m_pinball = pinball;
			m_position = position;
			m_radius = radius;

			m_box.Adjust(position - radius);
			m_box.Adjust(position + radius);
		}

		public override BoundingBox BoundingBox
		{
			get { return m_box; }
		}
		
		public override void PreFrameUpdate(float timeElapsed)
		{
		}

		public override void PostFrameUpdate(float timeElapsed)
		{
			if (m_collidedBalls.Count > 0)
			{
				foreach (Ball ball in m_collidedBalls)
					m_pinball.Balls.Remove(ball);
					
				// A new list is made so the next frame starts empty.
				m_collidedBalls = new ArrayList();
			}
		}

		public override bool TestCollision(Ball ball, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			return ball.CollideWithSphere(m_position, m_radius, frameTime, ref bestTime, ref bestNormal, ref bestPoint);
		}

		public override bool ApplyCollisionResponse(Ball ball, float bestTime, Vector bestNormal, Vector bestPoint)
		{
			ball.Velocity.Set(0.0f, 0.0f, 0.0f);
			m_collidedBalls.Add(ball);

			if (Hit != null)
				Hit(this, EventArgs.Empty);

			return true;
		}
	}
}
