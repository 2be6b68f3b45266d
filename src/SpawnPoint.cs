/*
 * Puts a new ball into play once the table has had no balls for longer than a set delay.
 * PreFrameUpdate accumulates elapsed time only while the ball list is empty. PostFrameUpdate
 * checks it against the delay, resets it and calls Spawn, which loads the ball's model, places it,
 * adds it to the pinball's balls and raises Spawned. The item never collides with balls.
 */
using System;
using SolriTo.Graphics.Math;
using SolriTo.PinballEngine;
using SolriTo.Graphics.Modeling;

namespace SolriTo.PinballDemo
{
	/// <summary>
	/// Spawns a ball once there are none in play and a certain amount of time has passed.
	/// </summary>
	public class SpawnPoint : PinballItem
	{
		///-------------------------------------------------------------------------
		/// EVENTS
		///-------------------------------------------------------------------------
		public event EventHandler Spawned;

		///-------------------------------------------------------------------------
		/// DATA MEMBERS
		///-------------------------------------------------------------------------
		private string m_filename           = "";
		private float m_radius              = 5;
		private Vector m_position           = new Vector();
		private float m_spawnDelay          = 3;
		/// <summary>
		/// -1 means no countdown is running; the accumulated time is kept, not reset, while balls
		/// are present.
		/// </summary>
		private float m_spawnTime           = -1;

		///-------------------------------------------------------------------------
		/// CTOR
		///-------------------------------------------------------------------------
		public SpawnPoint(Pinball pinball, string name, Vector position, 
			float delay, string filename, float radius) : base(pinball, name)
		{
			m_pinball     = pinball;
			m_radius      = radius;
			m_spawnDelay  = delay;
			m_filename    = filename;
			m_position.Set(position);
		}

		public override BoundingBox BoundingBox
		{
			// No bounding box.
			get { return null; }
		}

		/// <summary>
		/// Spawn a new ball.
		/// </summary>
		public void Spawn()
		{
			Ball ball = new Ball();
			ball.Radius = m_radius;
			ball.Model = Ms3dAsciiReader.GetInstance().ReadFile(m_filename);
			ball.Position.Set(m_position);
			ball.Model.UpdateModelTransform();

			// The ball is only added here; the spawn timer is reset by the caller.
			m_pinball.Balls.Add(ball);

			if(Spawned != null)
				Spawned(this, EventArgs.Empty);
		}

		public override void PreFrameUpdate(float timeElapsed)
		{
			if(m_pinball.Balls.Count == 0)
			{
				if(m_spawnTime == -1)
					m_spawnTime = 0;
				// With a delay of 3 and frames of 0.5, the sum reaches 3.5 on the seventh empty
				// frame, and the ball spawns then.
				m_spawnTime += timeElapsed;
			}
		}

		public override void PostFrameUpdate(float timeElapsed)
		{	
			if(m_spawnTime > m_spawnDelay)
			{
				// Reset before spawning so the next countdown starts from -1.
				m_spawnTime = -1;
				Spawn();
			}
		}

		public override bool TestCollision(Ball ball, float frameTime, 
			ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			// Never reports a collision, so balls pass through.
			return false;
		}

		public override bool ApplyCollisionResponse(Ball ball, float bestTime, 
			Vector bestNormal, Vector bestPoint)
		{
			return true;
		}
	}
}
