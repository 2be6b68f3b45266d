/*
 * Drives a player-controlled flipper whose model animation is its swing. Press and Release set a
 * direction, and PreFrameUpdate advances the animation and records the model time before and
 * after. TestCollision uses those two times to pose the collision mesh partway through the frame.
 * When the flipper is moving, a hit sets the ball's velocity along the contact normal, scaled by
 * power, and raises Hit.
 */
using System;
using SolriTo.Graphics.Modeling;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Rendering;
using SolriTo.PinballEngine;

namespace SolriTo.PinballDemo
{
	public class Flipper : PinballItem
	{
		public event EventHandler Pressed, Released, Hit;
		
		Model m_model = null;
		float m_direction = 0.0f;
		Mesh m_collideMesh = null;
		float m_power = 0.0f;
		float m_frameDuration = -1.0f;
		float m_modelTime1 = -1.0f;
		float m_modelTime2 = -1.0f;
		
		public Flipper(Pinball pinball, string name, string modelFile, string collideMesh, float power, Vector position, Vector rotation) :
			base(pinball, name)
		{
			m_pinball = pinball;
			m_power = power;
			
			m_model = Ms3dAsciiReader.GetInstance().ReadFile(modelFile);
			m_model.Position.Set(position);
			m_model.Rotation.Set(rotation);
			
			m_model.AdvanceToTime(0.0f);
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

		public void Press()
		{
			// Pressed fires only when the flipper is not already pressing and not fully raised;
			// the direction is set regardless.
			if (m_direction != 1.0f && m_model.Time != m_model.Duration && Pressed != null)
				Pressed(this, EventArgs.Empty);

			m_direction = 1.0f;
		}

		public void Release()
		{
			m_direction = -1.0f;

			if (Released != null)
				Released(this, EventArgs.Empty);
		}

		void AdvanceAnimation(float delta)
		{
			if (m_direction != 0.0f)
			{
				float newTime = m_model.Time + delta * m_direction;

				if (newTime < 0.0f)
				{
					newTime = 0.0f;
					m_direction = 0.0f;
				}

				// At full extension the direction stays 1, so the flipper stays up until Release.
				// Reaching 0 on the way down stops it.
				if (newTime > m_model.Duration)
				{
					newTime = m_model.Duration;
				}

				m_model.AdvanceToTime(newTime, false);
			}
		}
		
		public override void PreFrameUpdate(float timeElapsed)
		{
			m_frameDuration = timeElapsed;
			m_modelTime1 = m_model.Time;
			AdvanceAnimation(timeElapsed);
			m_modelTime2 = m_model.Time;
		}

		public override void PostFrameUpdate(float timeElapsed)
		{
			foreach (Mesh mesh in m_model.Meshes)
				mesh.UpdateTransformedVertices();
		}

		public override bool TestCollision(Ball ball, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			// Mid-frame tests pose the mesh at an interpolated time: a 0.02 frame, frameTime 0.015
			// and times 0.10 to 0.12 give 0.105. The model is then put back to the end time, but
			// the collide mesh keeps the interpolated vertices.
			if (frameTime != m_frameDuration && m_modelTime1 != m_modelTime2)
			{
				m_model.AdvanceToTime(
					m_modelTime1 + (m_modelTime2 - m_modelTime1) * ((m_frameDuration - frameTime) / m_frameDuration),
					false);

				m_collideMesh.UpdateTransformedVertices();
				m_model.AdvanceToTime(m_modelTime2, false);
			}

			return ball.CollideWithAnimatedMesh(m_collideMesh, frameTime, ref bestTime, ref bestNormal, ref bestPoint);			
		}

		public override bool ApplyCollisionResponse(Ball ball, float bestTime, Vector bestNormal, Vector bestPoint)
		{
			// If the flipper did not move this frame, no impulse is applied and false is returned.
			if (m_modelTime1 == m_modelTime2)
				return false;

			ball.Velocity = bestNormal * m_power;
			
			if (Hit != null)
				Hit(this, EventArgs.Empty);

			return true;
		}
	}
}
