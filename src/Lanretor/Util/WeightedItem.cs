using System;

namespace Lanretor.Util {
	/// <summary>
	/// An item and its weight, as edited in the inspector (WeightedMaterialPlacer's list).
	/// </summary>
	[Serializable]
	public class WeightedItem<T> {
		public T item;

		/// <summary>
		/// Relative chance; zero or less means never picked.
		/// </summary>
		public int weight = 1;
	}
}
