/*
 * Keeps the balls in play in a typed list; the engine reads them by index and count when moving
 * each ball every frame.
 */
using System;
using System.Collections;

namespace SolriTo.PinballEngine
{
	/// <summary>
	/// Balls in play.
	/// </summary>
	public class BallCollection : CollectionBase
	{
		public void Add(Ball ball)
		{
			List.Add(ball);
		}

		public void Remove(Ball ball)
		{
			List.Remove(ball);
		}

		public Ball this[int index]
		{
			get { return (Ball)List[index]; }
		}
	}
}
