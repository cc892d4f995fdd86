/*
 * Scroller cell view that keeps its data index and offers selection hooks.
 */
using EnhancedUI.EnhancedScroller;

public class ScrollableItem : EnhancedScrollerCellView {
    public int dataIndex;

    public virtual void DidSelect() {}

	public virtual void DidDeselect() {}

	public virtual void RecycleView() {}
}
