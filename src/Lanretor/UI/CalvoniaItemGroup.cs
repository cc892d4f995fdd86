using UnityEngine;
using Lanretor.Util;
using Lanretor.Events;


namespace Lanretor.UI
{
	/// <summary>
	/// Looks up child CalvoniaItems by itemKey, but unlike the static registry it skips inactive
	/// children.
	/// </summary>
	public class CalvoniaItemGroup : MonoBehaviour
	{
		CalvoniaItem[] items;

		void Awake()
		{
			items = GetComponentsInChildren<CalvoniaItem>();
			var frame = GetComponent<Frame>();
			if(frame != null) {
				frame.OnFrameLoadAction += OnFrameLoad;
			}
		}
		void OnDestroy()
		{
			var frame = GetComponent<Frame>();
			if(frame != null) {
				frame.OnFrameLoadAction -= OnFrameLoad;
			}
		}
		void OnFrameLoad()
		{
			// Rescans because a frame load may replace children.
			items = GetComponentsInChildren<CalvoniaItem>();
		}

		public CalvoniaItem ItemForKey(string key)
		{
			for(int i=0;i<items.Length;i++) {
				if(items[i] != null && items[i].itemKey == key) {
					return items[i];
				}
			}
			return null;
		}
	}
}
