/*
 * Extends the generic scrollable frame into a horizontally centered carousel. On each scroll,
 * every active RMScrollableItem is scaled by its distance from the scroller's center, and the
 * nearest one becomes the centered item whose data goes to SetTextData. It also holds buy and play
 * buttons and records the clicked item's data. While enabled it listens for in-app purchase
 * events, leaving the handler empty for subclasses.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Lanretor.Events;
using Lanretor.Util;
using UnityEngine;
using UnityEngine.UI;

public class RMScrollableFrame<T> : ScrollableFrame<T> where T : UnityEngine.Object
{
	public Text nameText;

	public GameObject buyButton;
	public GameObject playButton;

	[SerializeField]
	protected RarityList rarityList;

	protected RMScrollableItem<T> scrollCentered;

	protected T selectedData;

	protected override void OnEnable()
	{
		base.OnEnable();
		// The listener is added on each enable and removed in OnDisable, so there is one
		// registration per enabled period.
		SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.DidPurchaseInapp>(DidCompleteInapp);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		EventManager eventManager = SingletonBehaviour<EventManager>.Instance;
		if (eventManager != null)
		{
			eventManager.RemoveListener<UniversalEvents.DidPurchaseInapp>(DidCompleteInapp);
		}
	}

	protected virtual void DidCompleteInapp(UniversalEvents.DidPurchaseInapp inapp)
	{
	}

	protected override void ScrollWillRecycleCell(EnhancedScrollerCellView cell)
	{
		base.ScrollWillRecycleCell(cell);

		// Cells that are not RMScrollableItem<T> are recycled only by the base.
		RMScrollableItem<T> scrollableItem = cell as RMScrollableItem<T>;
		if (scrollableItem != null)
		{
			scrollableItem.RecycleView();
		}
	}

	protected virtual void ShowBuy()
	{
		buyButton.SetActive(true);
		playButton.SetActive(false);
	}

	protected virtual void ShowPanel()
	{
		buyButton.SetActive(false);
		playButton.SetActive(true);
	}


	protected override ScrollableItem CreateScrollableItemForIndex(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// The as cast returns null when the base creates an item of another type.
		return base.CreateScrollableItemForIndex(scroller, dataIndex, cellIndex) as RMScrollableItem<T>;
	}

	protected virtual float RecalculateModelSize(RMScrollableItem<T> item)
	{
		// Only horizontal distance counts. It maps to 0 at 0.3 units or less and to 1 at 1.1 or
		// more; for example, 0.7 gives (0.7 - 0.3) / 0.8 = 0.5. The raw distance is returned for
		// centering.
		float dist = Mathf.Abs(scroller.transform.position.x - item.transform.position.x);
		float ratio = Mathf.Clamp((dist - 0.3f) / (1.1f - 0.3f), 0, 1);
		item.AdjustModelSizeImmediate(ratio);
		return dist;
	}

	protected override void ScrollScrolled(EnhancedScroller scroller, Vector2 val, float scrollPosition)
	{
		float scrollTarget = scroller.transform.position.x;
		// Requires the scroller to be an RMEnhancedScroller to get ActiveCells.
		SmallList<EnhancedScrollerCellView> cells = ((RMEnhancedScroller)scroller).ActiveCells();

		// The start value is above any expected distance, so the first item checked becomes the
		// candidate. On ties the earlier cell wins because the test is strict.
		float minDist = 100000;
		RMScrollableItem<T> centeredScroll = null;
		for (int cellCount = 0; cellCount < cells.Count; cellCount++)
		{
			if (cells[cellCount] is RMScrollableItem<T>)
			{
				RMScrollableItem<T> item = (RMScrollableItem<T>)cells[cellCount];
				if (item != null)
				{
					float dist = RecalculateModelSize(item);

					if (dist < minDist)
					{
						centeredScroll = item;
						minDist = dist;
					}

				}
			}
		}

		// Centering changes only when the nearest cell differs from the stored one. The old item
		// is uncentered, the text is updated, and then the new item is marked centered.
		if (centeredScroll != null && centeredScroll != scrollCentered)
		{
			if (scrollCentered != null)
			{
				scrollCentered.UpdateCentered(false);
			}
			SetCentered(centeredScroll);
			scrollCentered = centeredScroll;
			scrollCentered.UpdateCentered(true);
		}
	}

	protected virtual void SetCentered(RMScrollableItem<T> item)
	{
		T itemData = item.GetData();
		SetTextData(itemData);
	}

	protected virtual void SetPrettyTextFormat(RarityData data)
	{
		nameText.color = data.textFillColor;
		nameText.GetComponent<Outline>().effectColor = data.textOutlineColor;
	}

	protected override void SelectItem(ScrollableItem item)
	{
		base.SelectItem(item);
		RMScrollableItem<T> clickedItem = item as RMScrollableItem<T>;
		// Assumes the selected item is an RMScrollableItem<T>; otherwise the cast gives null and
		// GetData throws.
		selectedData = clickedItem.GetData();

	}

	protected virtual void SetTextData(T data)
	{
	}


	public override void DidFocus()
	{
		base.DidFocus();
		// Refocusing replays each active cell's stored centered state, restarting or stopping its
		// particle.
		SmallList<EnhancedScrollerCellView> cells = scroller.ActiveCells();
		for (int cellCount = 0; cellCount < cells.Count; cellCount++)
		{
			if (cells[cellCount] is RMScrollableItem<T>)
			{
				RMScrollableItem<T> item = (RMScrollableItem<T>)cells[cellCount];
				if (item != null)
				{
					item.RecheckCentered();
				}
			}
		}
	}
	

}
