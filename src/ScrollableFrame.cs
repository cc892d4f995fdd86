/*
 * Base frame that feeds an EnhancedScroller a list of data and tracks which cell is selected.
 * Start makes the frame the scroller's delegate, then calls the LoadData and JumpToSelected hooks
 * that subclasses fill. Each cell view created for a non-null entry is stored in hashCells under
 * its data index, and the snap and select handlers look cells up there by selectedIndex. Scroll
 * events are subscribed in OnEnable and removed in OnDisable, so the handlers run only while the
 * frame is active.
 */
using System.Collections;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Common.Audio;

public class ScrollableFrame<T> : ScalingFrame, IEnhancedScrollerDelegate {
#pragma warning disable

    protected ScrollableItem selectedItem;
    protected ScrollableItem[] shownItems;
    protected SmallList<T> data;

	[SerializeField] protected RMEnhancedScroller scroller;
	[SerializeField] public GameObject itemPrefab;
    [SerializeField] public GameObject emptyPrefab;

    /// <summary>
    /// Maps a data index to the last ScrollableItem created for it; entries are overwritten but
    /// never removed here, and null entries in data never get one.
    /// </summary>
    protected Hashtable hashCells;
    protected int selectedIndex = 0;
	protected float characterCellWidth = 250;

#pragma warning restore

	protected virtual void LoadData() {}

    protected virtual void Start() {
        hashCells = new Hashtable();
        scroller.Delegate = this;

		LoadData ();
        JumpToSelected ();

        DidLoadFrameDelayed ();
	}

    protected virtual void JumpToSelected() {}

	protected virtual void OnEnable() {
		scroller.scrollerSnapped += ScrollSnapped;
		scroller.scrollerScrollingChanged += ScrollChanged;
		scroller.scrollerScrolled += ScrollScrolled;
		scroller.cellViewWillRecycle += ScrollWillRecycleCell;
	}

	protected virtual void OnDisable() {
		scroller.scrollerSnapped -= ScrollSnapped;
		scroller.scrollerScrollingChanged -= ScrollChanged;
		scroller.scrollerScrolled -= ScrollScrolled;
		scroller.cellViewWillRecycle -= ScrollWillRecycleCell;
	}

	protected virtual void ScrollSnapped (EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView) {
		selectedIndex = dataIndex;

        // A missing key yields null from the Hashtable, for example when the snapped cell is an
        // empty placeholder; then nothing is selected and snapping stays on.
        ScrollableItem item = (ScrollableItem)hashCells[selectedIndex];

		if (item != null) {
			scroller.snapping = false;

			// Reselecting only on a change keeps DidSelect from firing again when the same cell
			// snaps twice.
			if (selectedItem != item) {
				SetSelectedItem (item);
				SelectItem(selectedItem);
			}
		}
	}

	protected virtual void SetSelectedItem(ScrollableItem item) {
		selectedItem = item;
	}

	protected virtual void ScrollChanged(EnhancedScroller scroller, bool scrolling) {
		// When scrolling starts, the current item is deselected and cleared, so the next snap can
		// select afresh.
		if (scrolling && selectedItem != null) {
			selectedItem.DidDeselect();

            SetSelectedItem (null);
		}
	}

    protected virtual void ScrollWillRecycleCell(EnhancedScrollerCellView cell) {}

	protected virtual void ScrollScrolled (EnhancedScroller scroller, UnityEngine.Vector2 val, float scrollPosition) {}

	protected virtual void SelectItem(ScrollableItem item) {
		selectedIndex = item.dataIndex;
		item.DidSelect ();
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return data.Count;
	}

	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex) {
		return characterCellWidth;
	}

	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		// Null entries get an empty placeholder cell that is not recorded in hashCells, so it can
		// never be selected.
		if(data[dataIndex] != null) {
			return CreateScrollableItemForIndex (scroller, dataIndex, cellIndex);
		}
		else {
			return scroller.GetCellView(emptyPrefab.GetComponent<EnhancedScrollerCellView>());
		}
	}

	protected virtual ScrollableItem CreateScrollableItemForIndex(EnhancedScroller scroller, int dataIndex, int cellIndex) {
		ScrollableItem cellView = scroller.GetCellView(itemPrefab.GetComponent<EnhancedScrollerCellView>()) as ScrollableItem;
        hashCells [dataIndex] = cellView;
		cellView.dataIndex = dataIndex;

		return cellView;
	}

	protected virtual void SelectCurrentCell() {

        ScrollableItem item = (ScrollableItem)hashCells[selectedIndex];

		if (item != null) {
			scroller.snapping = false;
			SetSelectedItem (item);
			SelectItem (selectedItem);
		}
	}

	protected virtual void DeselectCurrentCell() {
		if (selectedItem != null) {
			selectedItem.DidDeselect ();
		}
	}
}
