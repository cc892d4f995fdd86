using UnityEngine;

using EnhancedUI.EnhancedScroller;
using EnhancedUI;

public class RMEnhancedScroller : EnhancedScroller
{
	/// <summary>
	/// This is here because the scroller is busted and I can scroll past the margins on one side
	/// but not the other, so I clamp it back down to avoid other problems
	/// </summary>
	public override int GetCellViewIndexAtPosition(float position)
	{
		int rawIndex = base.GetCellViewIndexAtPosition(position);
		// Keeps the index between 1 and Count minus 1, so index 0 is never returned.
		rawIndex = Mathf.Clamp(rawIndex, 1, _cellViewOffsetArray.Count	 - 1);
		return rawIndex;
	}

	public SmallList<EnhancedScrollerCellView> ActiveCells()
	{
		// Returns the live internal list, so callers must not change it.
		return _activeCellViews;
	}
}
