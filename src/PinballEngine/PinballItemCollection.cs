using System;
using System.Collections;

namespace SolriTo.PinballEngine
{
	/// <summary>
	/// Items of a pinball, kept in the order they were added, found by name.
	/// </summary>
	public class PinballItemCollection : CollectionBase
	{
		public void Add(PinballItem item)
		{
			List.Add(item);
		}

		/// <summary>
		/// The item of that name, or null.
		/// </summary>
		public PinballItem this[string name]
		{
			get
			{
				foreach (PinballItem item in List)
					if (item.Name == name)
						return item;
				return null;
			}
		}

		/// <summary>
		/// The items in the order they were added.
		/// </summary>
		public ICollection Values
		{
			get { return InnerList; }
		}
	}
}
