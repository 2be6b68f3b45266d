using System;
using SolriTo.Graphics.Math;
using SolriTo.PinballEngine;

namespace SolriTo.PinballDemo
{
	/// <summary>
	/// Raises an event when the ball passes through a certain sphere in the
	/// pinball world.
	/// </summary>
	public class Switch : PinballItem
	{
		/// <summary>
		/// Raised when the sphere is hit.
		/// </summary>
		public event EventHandler Hit;

		/// <summary>
		/// World location
		/// </summary>
		private Vector m_position      = null;
		private float m_radius         = 1;
		private bool m_collided        = false;
		/// <summary>
		/// Bounding box is same as sphere
		/// </summary>
		private BoundingBox m_box = new BoundingBox();

		/// <summary>
		/// Creates a new switch at a location with a certain radius.
		/// </summary>
		public Switch(Pinball pinball, string name, Vector position, 
			float radius) : base(pinball, name)
		{
			m_pinball = pinball;
			m_position = position;
			m_radius = radius;
			// The box spans the sphere's full diameter on each axis, so it fully encloses the
			// sphere.
			m_box.Adjust(position - radius);	// since boxes just make it beeeg...
			m_box.Adjust(position + radius);
		}

		public override BoundingBox BoundingBox
		{
			get { return m_box; }
		}

		public override void PreFrameUpdate(float timeElapsed)
		{
			m_collided = false;
		}

		public override void PostFrameUpdate(float timeElapsed)
		{
			// Hit fires at most once a frame, however many balls touched the sphere.
			if(m_collided && Hit != null)
				Hit(this, EventArgs.Empty);
			m_collided = false;
		}

		public override bool TestCollision(Ball ball, float frameTime, 
			ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			float time = float.MaxValue; Vector norm = null; Vector pt = null;
			// Uses local hit values so a detection is never passed back as the closest collision.
			// The ball is only sensed, never bounced.
			m_collided |= ball.CollideWithSphere(m_position, m_radius, 
				frameTime, ref time, ref norm, ref pt);

			// Returning false leaves the ball's path unchanged, even when it passes through the
			// sphere.
			return false;
		}

		public override bool ApplyCollisionResponse(Ball ball, float bestTime, 
			Vector bestNormal, Vector bestPoint)
		{
			return true;
		}
	}
}
