/*
 * Catches a ball touching its sphere and throws it with a fixed velocity. With no delay the
 * velocity is set at once. Otherwise ApplyCollisionResponse stores the ball, PreFrameUpdate pins
 * it in place while counting time, and PostFrameUpdate releases it once the count reaches the
 * delay.
 */
using System;
using SolriTo.Graphics.Modeling;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Rendering;
using SolriTo.PinballEngine;

namespace SolriTo.PinballDemo
{
	public class Kicker : PinballItem
	{
		public event EventHandler BallGrabbed, BallThrown;
		
		float m_radius = 1.0f;
		float m_delay = 0.0f;
		float m_time = 0.0f;
		Vector m_position = new Vector();
		Vector m_velocity = new Vector();
		/// <summary>
		/// The ball being held; only one is tracked, and a later grab replaces it.
		/// </summary>
		Ball m_ball = null;
		BoundingBox m_box = new BoundingBox();
		
		public Kicker(Pinball pinball, string name, float delay, Vector position, float radius, Vector velocity) : 
			base(pinball, name)
		{
			m_radius = radius;
			m_delay = delay;
			m_position.Set(position);
			m_velocity.Set(velocity);
			
			m_box.Adjust(position - radius);
			m_box.Adjust(position + radius);
		}

		public override BoundingBox BoundingBox
		{
			get { return m_box; }
		}

		public override void PreFrameUpdate(float timeElapsed)
		{
			if (m_ball != null)
			{
				m_time += timeElapsed;
				m_ball.Velocity.Set(0.0f, 0.0f, 0.0f);
				m_ball.Position.Set(m_position);
			}
		}

		public override void PostFrameUpdate(float timeElapsed)
		{
			// With delay 1.0 and 0.4 s frames the count goes 0.4, 0.8, 1.2, so the throw happens
			// after the third frame.
			if (m_ball != null && m_time >= m_delay)
			{
				m_ball.Position.Set(m_position);
				m_ball.Velocity.Set(m_velocity);
				m_ball = null;

				if (BallThrown != null)
					BallThrown(this, EventArgs.Empty);
			}
		}

		public override bool TestCollision(Ball ball, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			return ball.CollideWithSphere(m_position, m_radius, frameTime, ref bestTime, ref bestNormal, ref bestPoint);
		}

		public override bool ApplyCollisionResponse(Ball ball, float bestTime, Vector bestNormal, Vector bestPoint)
		{
			if (m_delay > 0)
			{
				m_ball = ball;
				m_ball.Velocity.Set(0.0f, 0.0f, 0.0f);
				m_ball.Position.Set(m_position);
				m_time = 0.0f;

				if (BallGrabbed != null)
					BallGrabbed(this, EventArgs.Empty);
			}
			else
			{
				// Without a delay only the velocity changes; the ball keeps its position.
				ball.Velocity.Set(m_velocity);
				if (BallThrown != null)
					BallThrown(this, EventArgs.Empty);
			}

			return true;
		}
	}
}
