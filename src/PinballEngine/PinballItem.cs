using System;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Modeling;

namespace SolriTo.PinballEngine
{
	/// <summary>
	/// Part of the pinball table. Each frame the engine calls PreFrameUpdate, then, for each
	/// ball, TestCollision and, on the earliest contact, ApplyCollisionResponse, then
	/// PostFrameUpdate.
	/// </summary>
	public abstract class PinballItem
	{
		protected Pinball m_pinball = null;
		string m_name = "";

		public PinballItem(Pinball pinball, string name)
		{
			m_pinball = pinball;
			m_name = name;
		}

		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Model drawn for the item; null for none.
		/// </summary>
		public virtual Model Model
		{
			get { return null; }
		}

		/// <summary>
		/// World box where the item can touch a ball; null when it never collides.
		/// </summary>
		public abstract BoundingBox BoundingBox
		{
			get;
		}

		public abstract void PreFrameUpdate(float timeElapsed);

		public abstract void PostFrameUpdate(float timeElapsed);

		/// <summary>
		/// Tests the ball moving at its velocity for frameTime seconds. On a contact earlier than
		/// bestTime (a fraction of frameTime), sets the best values and returns true.
		/// </summary>
		public abstract bool TestCollision(Ball ball, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint);

		/// <summary>
		/// Acts on the ball at the contact; false lets the engine bounce the ball as on a wall.
		/// </summary>
		public abstract bool ApplyCollisionResponse(Ball ball, float bestTime, Vector bestNormal, Vector bestPoint);
	}
}
