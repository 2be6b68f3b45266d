/*
 * Shows a lamp by posing its model at time 0 or at its full duration, either steadily or flashing.
 * It never takes part in collisions.
 */
using SolriTo.Graphics.Modeling;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Rendering;
using SolriTo.PinballEngine;

namespace SolriTo.PinballDemo
{
	public class Light : PinballItem
	{
		bool m_on = true;
		Model m_model = null;
		float m_flashInterval = 0.0f;
		float m_flashDelay = 0.0f;
		float m_flashTime = 0.0f;
		
		public Light(Pinball pinball, string name, string modelFile, Vector position, Vector rotation,
			float interval, float delay, bool on) : base(pinball, name)
		{
			m_pinball = pinball;
			m_flashInterval = interval;
			m_flashDelay = delay;
			m_model = Ms3dAsciiReader.GetInstance().ReadFile(modelFile);
			m_model.Position.Set(position);
			m_model.Rotation.Set(rotation);
			m_model.AdvanceToTime(0.0f);
			// Goes through the setter so the model pose and flash timer match the starting state.
			On = on;			
		}

		public bool On
		{
			get { return m_on; }
			set
			{
				m_on = value;
				// Starting negative makes the first toggle wait delay plus interval: delay 0.2 and
				// interval 0.5 toggle after 0.7 s. Later subtraction of the interval keeps any
				// overshoot.
				m_flashTime = -m_flashDelay;
			
				// A zero interval means a steady lamp, posed at full duration when on and at 0
				// when off. A flashing lamp always restarts at 0.
				if (m_flashInterval == 0)
					m_model.AdvanceToTime(m_on ? m_model.Duration : 0.0f);
				else
					m_model.AdvanceToTime(0.0f);
			}
		}

		public override Model Model
		{
			get { return m_model; }
		}

		public override BoundingBox BoundingBox
		{
			// There is no box, and TestCollision always returns false, so the ball never hits the
			// lamp.
			get { return null; }
		}

		public override void PreFrameUpdate(float timeElapsed)
		{
			if (!m_on)
				return;

			if (m_flashInterval != 0.0f && m_on)
			{
				m_flashTime += timeElapsed;

				if (m_flashTime > m_flashInterval)
				{
					m_flashTime -= m_flashInterval;

					if (m_model.Time == 0.0f)
						m_model.AdvanceToTime(m_model.Duration);
					else
						m_model.AdvanceToTime(0.0f);
				}	
			}
		}

		public override void PostFrameUpdate(float timeElapsed)
		{
		}

		public override bool TestCollision(Ball ball, float frameTime, ref float bestTime, ref Vector bestNormal, ref Vector bestPoint)
		{
			return false;
		}

		public override bool ApplyCollisionResponse(Ball ball, float bestTime, Vector bestNormal, Vector bestPoint)
		{
			return true;
		}
	}
}
