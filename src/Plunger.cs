/*
 * Drives a plunger whose model animation runs forward while it is pulled and backward, 100 times
 * faster, once released, stopping at time zero. PreFrameUpdate records the animation time before
 * and after each frame's advance. TestCollision poses a named collide mesh between those two times
 * to match how much of the frame is left. ApplyCollisionResponse, only while the animation is
 * running backward, turns the contact point's movement into added ball velocity. PostFrameUpdate
 * then refreshes every mesh's transformed vertices for the end-of-frame pose.
 */
using System;
using SolriTo.Graphics.Math;
using SolriTo.PinballEngine;
using SolriTo.Graphics.Modeling;

namespace SolriTo.PinballDemo
{
	/// <summary>
	/// A plunger can be pulled back and released to shoot the ball forwards.
	/// </summary>
	public class Plunger : PinballItem
	{
		//---------------------------------------------------------------------
		// EVENTS
		//---------------------------------------------------------------------
		public event EventHandler StartedPulling;
		public event EventHandler Released;

		//---------------------------------------------------------------------
		// DATA MEMBERS
		//---------------------------------------------------------------------
		private Model m_model = null;
		/// <summary>
		/// Animation direction: 0 idle, 1 pulling back, -1 released and returning.
		/// </summary>
		private float m_direction = 0;
		private Mesh m_collideMesh = null;

		//---------------------------------------------------------------------
		// ANIMATION MOTION BLUR
		//---------------------------------------------------------------------
		private float m_frameDuration = -1;
		/// <summary>
		/// Animation times at the start and end of the current frame, set by PreFrameUpdate and
		/// used to interpolate intermediate poses.
		/// </summary>
		private float m_modelTime1 = -1;
		private float m_modelTime2 = -1;
		
		//---------------------------------------------------------------------
		// CTOR
		//---------------------------------------------------------------------
		public Plunger(Pinball pinball, string name, string modelFile, 
			string collideMesh, Vector position, Vector rotation) : 
			base(pinball, name)
		{
			m_pinball  = pinball;
			m_model    = Ms3dAsciiReader.GetInstance().ReadFile(modelFile);
			m_model.Position.Set(position);
			m_model.Rotation.Set(rotation);
			// Starts the model at its rest pose.
			m_model.AdvanceToTime(0);

			m_collideMesh = m_model.FindMesh(collideMesh);
		}

		public override Model Model
		{
			get { return m_model; }
		}

		public override BoundingBox BoundingBox
		{
			get { return m_model.BoundingBox; }
		}

		/// <summary>
		/// Start pulling the plunger back.
		/// </summary>
		public void StartPulling()
		{
			m_direction = 1;
			if(StartedPulling != null)
				StartedPulling(this, EventArgs.Empty);
		}

		/// <summary>
		/// Release the plunger - shooting the ball forwards.
		/// </summary>
		public void Release()
		{
			m_direction = -1;
			if(Released != null)
				Released(this, EventArgs.Empty);
		}

		private void AdvanceAnimation(float delta)
		{
			if(m_direction == 0) return;

			float newTime;
			if (m_direction < 0)
				newTime = m_model.Time + delta * m_direction * 100;
			else
				newTime = m_model.Time + delta * m_direction;

			if(newTime < 0)
			{
				newTime = 0;
				m_direction = 0;
			}

			// Pulling holds at the last animation frame rather than stopping.
			if(newTime > m_model.Duration)
				newTime = m_model.Duration;

			m_model.AdvanceToTime(newTime, false);
		}

		public override void PreFrameUpdate(float timeElapsed)
		{
			m_frameDuration = timeElapsed;
			m_modelTime1    = m_model.Time;
			AdvanceAnimation(timeElapsed);
			m_modelTime2    = m_model.Time;
		}

		public override void PostFrameUpdate(float timeElapsed)
		{
			// Leaves the collide mesh at the end-of-frame pose, which is the start pose for the
			// next frame's first collision test.
			foreach(Mesh m in m_model.Meshes)
			{
				m.UpdateTransformedVertices();
			}
		}
		
		public override bool TestCollision(Ball ball, float frameTime, 
			ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			// update animation to starting animation state
			if(frameTime != m_frameDuration)
			{
				// frameTime is the time still left in the frame, so the pose is taken at fraction
				// (duration - frameTime) / duration: with duration 0.02, frameTime 0.015, times
				// 1.0 and 0.0, that is 0.25 and time 0.75. At the full frame the fraction is 0,
				// which is the pose PostFrameUpdate already left, so that case is skipped.
				m_model.AdvanceToTime( m_modelTime1 + (m_modelTime2 - m_modelTime1)
					* ( (m_frameDuration - frameTime) / m_frameDuration ), false);
				m_collideMesh.UpdateTransformedVertices();
				// Returns the model to the end-of-frame pose that PreFrameUpdate left.
				m_model.AdvanceToTime(m_modelTime2, false);
			}
			
			return ball.CollideWithAnimatedMesh(m_collideMesh, frameTime, 
				ref bestTime, ref bestNormal, ref bestPoint);
		}
		
		public override bool ApplyCollisionResponse(Ball ball, float bestTime, 
			Vector bestNormal, Vector bestPoint)
		{
			// motion blur
			if(m_modelTime2 < m_modelTime1)
			{
				// bestTime is treated as a fraction of the frame when choosing the pose at the
				// moment of contact.
				m_model.AdvanceToTime(
					m_modelTime1 + (m_modelTime2 - m_modelTime1) * bestTime, false);
				// Expresses the contact point in bone 0's local space so it can be carried to the
				// end pose.
				Vector p1 = m_model.GetBoneTransform(0).Invert()
					.Transform(bestPoint); 
				m_model.AdvanceToTime(m_modelTime2, false);
				Vector p2 = m_model.GetBoneTransform(0).Transform(p1);

				// The point's displacement divided by the remaining frame time is its speed: with
				// duration 0.02 and bestTime 0.5 the divisor is 0.01.
				ball.Velocity += 
					(p2 - bestPoint) / (m_frameDuration - m_frameDuration * 
					bestTime);

				return true;
			}
			else
				return false;
		}
	}
}
