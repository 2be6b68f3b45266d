/*
 * Defines a round bumper that is tested as a sphere around an offset center. On contact it raises
 * Hit, bends the ball's velocity along a fixed or radial normal, forces the speed to a fixed power
 * and starts a one-shot model animation. ApplyCollisionResponse sets the animation direction, and
 * each PreFrameUpdate then plays the model forward to its end and back to zero.
 */
using System;
using SolriTo.Graphics.Modeling;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Rendering;
using SolriTo.PinballEngine;

namespace SolriTo.PinballDemo
{
	public class Bumper : PinballItem
	{
		public event EventHandler Hit;
		Model m_model = null;
		Vector m_normal = null;
		Vector m_center = null;
		float m_power = 10.0f;
		float m_factor = 4.0f;
		float m_radius = 1.0f;
		float m_animDir = 0.0f;
		/// <summary>
		/// Box spanning the center plus and minus the radius, filled in the constructor.
		/// </summary>
		BoundingBox m_box = new BoundingBox();
	
		public Bumper(Pinball pinball, string name, string modelFile, Vector position, Vector rotation, Vector normal, float power, float factor, Vector center, float radius) :
			base(pinball, name)
		{
			m_normal = normal;
			m_power  = power;
			m_factor = factor;
			// The center is an offset from the model position, so the collision sphere follows
			// where the bumper is placed.
			m_center = position + center;
			m_radius = radius;
			
			m_model = Ms3dAsciiReader.GetInstance().ReadFile(modelFile);
			m_model.Position.Set(position);
			m_model.Rotation.Set(rotation);
			
			m_model.AdvanceToTime(0.0f);

			m_box.Adjust(m_center - m_radius);
			m_box.Adjust(m_center + m_radius);
		}

		public Vector Normal
		{
			get { return m_normal; }
		}

		public override Model Model
		{
			get { return m_model; }
		}

		public override BoundingBox BoundingBox
		{
			get { return m_box; }
		}

		void AdvanceAnimation(float delta)
		{
			// Zero means idle, 1 plays forward and -1 plays back. Overshooting the end reflects
			// the excess: with Duration 1, time 0.9 and delta 0.3, the new time 1.2 becomes 0.8
			// and heads back. Dropping below zero clamps to 0 and stops.
			if (m_animDir != 0.0f)
			{
				float newTime = m_model.Time + delta * m_animDir;

				if (newTime < 0.0f)
				{
					newTime = 0.0f;
					m_animDir = 0.0f;
				}

				if (newTime > m_model.Duration)
				{
					newTime = m_model.Duration - (newTime - m_model.Duration);
					m_animDir = -1.0f;
				}

				m_model.AdvanceToTime(newTime, true);
			}
		}

		public override void PreFrameUpdate(float timeElapsed)
		{
			AdvanceAnimation(timeElapsed);
		}

		public override void PostFrameUpdate(float timeElapsed)
		{
		}

		public override bool TestCollision(Ball ball, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			return ball.CollideWithSphere(m_center, m_radius, frameTime, ref bestTime, ref bestNormal, ref bestPoint);
		}

		public override bool ApplyCollisionResponse(Ball ball, float bestTime, Vector bestNormal, Vector bestPoint)
		{
			if (Hit != null) Hit(this, EventArgs.Empty);

			// A null normal makes the push radial, from the sphere center through the contact
			// point.
			Vector ballNormal = m_normal != null ? m_normal : (bestPoint - m_center).Normalized();
			ball.Velocity -= m_factor * (ball.Velocity ^ ballNormal) * ballNormal;
			// Whatever direction results, the speed is forced to m_power, so m_factor only shapes
			// the direction.
			ball.Velocity.Length = m_power;
			m_animDir = 1.0f;
			return true;
		}
	}
}
