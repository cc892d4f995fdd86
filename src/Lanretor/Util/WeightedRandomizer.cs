using System.Collections.Generic;

namespace Lanretor.Util {
	/// <summary>
	/// Picks one of the added options at random, each in proportion to its weight.
	/// </summary>
	public class WeightedRandomizer<T> {
		readonly List<T> _items = new List<T>();
		readonly List<int> _weights = new List<int>();
		int _totalWeight;

		/// <summary>
		/// Options with a weight of zero or less are left out, as they can never be picked.
		/// </summary>
		public void AddOption(T item, int weight)
		{
			if (weight <= 0)
			{
				return;
			}
			_items.Add(item);
			_weights.Add(weight);
			_totalWeight += weight;
		}

		public void AddItem(WeightedItem<T> weightedItem)
		{
			if (weightedItem != null)
			{
				AddOption(weightedItem.item, weightedItem.weight);
			}
		}

		/// <summary>
		/// A weighted random pick; default(T) (null for classes) when there are no options.
		/// </summary>
		public T GetOne()
		{
			if (_totalWeight <= 0)
			{
				return default(T);
			}

			int roll = UnityEngine.Random.Range(0, _totalWeight);
			for (int i = 0; i < _items.Count; i++)
			{
				roll -= _weights[i];
				if (roll < 0)
				{
					return _items[i];
				}
			}
			return _items[_items.Count - 1];
		}
	}
}
