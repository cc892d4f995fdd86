// Small working replacement for EnhancedScroller (EnhancedUI.EnhancedScroller) with the studio's modified members,
// written from src's calls. A horizontal list: ReloadData asks the Delegate for the number of cells, their sizes
// and their views, and keeps every cell view active at once (no virtualization), laid out side by side under a
// "Container" child, so that the cell at ScrollPosition + half the view width sits at the scroller's own x.
// The view width is the scroller's RectTransform rect width (0 if it has none). Positions change by
// ScrollPosition, by JumpToDataIndex (eased over its time, on unscaled time, in this component's Update) and by
// the ScrollRect on the same GameObject (which a moving touch drags): a change of its normalizedPosition made from
// outside is a user drag; it raises scrollerScrollingChanged(true), and once a whole frame passes without a change,
// scrollerScrollingChanged(false) and, if snapping is on, Snap(). Every position change raises scrollerScrolled.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);

        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);

    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

    public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);

    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType
        {
            easeOutCubic,
        }

        private const float SnapTweenTime = 0.2f;

        public bool snapping;

        public ScrollerScrolledDelegate scrollerScrolled;
        public ScrollerSnappedDelegate scrollerSnapped;
        public ScrollerScrollingChangedDelegate scrollerScrollingChanged;
        public CellViewWillRecycleDelegate cellViewWillRecycle;

        // End offset of each cell along the content, and the views shown, by cell index.
        protected SmallList<float> _cellViewOffsetArray = new SmallList<float>();
        protected SmallList<EnhancedScrollerCellView> _activeCellViews = new SmallList<EnhancedScrollerCellView>();

        private IEnhancedScrollerDelegate scrollerDelegate;
        private bool reloadPending;
        private Transform container;
        private ScrollRect scrollRect;
        private bool settingScrollRect;
        private float scrollPosition;
        private bool dragging;
        private int lastDragFrame;

        private readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();
        private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> prefabOf = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();

        private bool tweening;
        private float tweenFrom;
        private float tweenTo;
        private float tweenTime;
        private float tweenElapsed;
        private Action tweenComplete;

        public IEnhancedScrollerDelegate Delegate
        {
            get { return scrollerDelegate; }
            set
            {
                scrollerDelegate = value;
                reloadPending = true;
            }
        }

        /// <summary>Host-facing: the scroll offset along the content, kept between 0 and the content width less the view width.</summary>
        public float ScrollPosition
        {
            get { return scrollPosition; }
            set { SetScrollPosition(value, true); }
        }

        private float ContentSize
        {
            get { return _cellViewOffsetArray.Count == 0 ? 0f : _cellViewOffsetArray[_cellViewOffsetArray.Count - 1]; }
        }

        private float ViewSize
        {
            get
            {
                RectTransform rectTransform = transform as RectTransform;
                return rectTransform == null ? 0f : rectTransform.rect.width;
            }
        }

        private float ScrollSize
        {
            get { return Mathf.Max(0f, ContentSize - ViewSize); }
        }

        private void Awake()
        {
            Setup();
        }

        private void Update()
        {
            if (reloadPending && scrollerDelegate != null)
            {
                ReloadData();
            }
            if (tweening)
            {
                tweenElapsed += Time.unscaledDeltaTime;
                float t = Mathf.Clamp01(tweenElapsed / tweenTime);
                float eased = 1f - (1f - t) * (1f - t) * (1f - t);
                SetScrollPosition(tweenFrom + (tweenTo - tweenFrom) * eased, true);
                if (t >= 1f)
                {
                    FinishTween();
                }
            }
            // A finger moving on the screen drags the ScrollRect, as the EventSystem sends it the drag (there is no
            // layout to hit-test here: every active scroller with a ScrollRect takes it).
            if (scrollRect != null && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved && ScrollSize > 0f)
            {
                scrollRect.horizontalNormalizedPosition = (scrollPosition - Input.GetTouch(0).deltaPosition.x) / ScrollSize;
            }
            if (dragging && Time.frameCount > lastDragFrame + 1)
            {
                dragging = false;
                if (scrollerScrollingChanged != null)
                {
                    scrollerScrollingChanged(this, false);
                }
                if (snapping)
                {
                    Snap();
                }
            }
        }

        public void ReloadData(float scrollPositionFactor = 0f)
        {
            reloadPending = false;
            Setup();
            for (int i = 0; i < _activeCellViews.Count; i++)
            {
                Recycle(_activeCellViews[i]);
            }
            _activeCellViews.Clear();
            _cellViewOffsetArray.Clear();
            if (scrollerDelegate == null)
            {
                return;
            }
            int count = scrollerDelegate.GetNumberOfCells(this);
            float offset = 0f;
            for (int i = 0; i < count; i++)
            {
                offset += scrollerDelegate.GetCellViewSize(this, i);
                _cellViewOffsetArray.Add(offset);
            }
            for (int i = 0; i < count; i++)
            {
                EnhancedScrollerCellView view = scrollerDelegate.GetCellView(this, i, i);
                view.transform.SetParent(container, false);
                view.gameObject.SetActive(true);
                _activeCellViews.Add(view);
            }
            SetScrollPosition(scrollPositionFactor * ScrollSize, true);
        }

        /// <summary>
        /// Gives a view of the prefab under the container, active: one recycled from the same prefab, else a new
        /// copy of it.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            Setup();
            EnhancedScrollerCellView view = recycled.Find(v => v != null && prefabOf[v] == cellPrefab);
            if (view != null)
            {
                recycled.Remove(view);
            }
            else
            {
                GameObject copy = (GameObject)Instantiate(cellPrefab.gameObject, container);
                view = copy.GetComponent<EnhancedScrollerCellView>();
                prefabOf[view] = cellPrefab;
            }
            view.gameObject.SetActive(true);
            return view;
        }

        /// <summary>The cell index whose span holds position (0 before the first cell, the last after the end).</summary>
        public virtual int GetCellViewIndexAtPosition(float position)
        {
            for (int i = 0; i < _cellViewOffsetArray.Count; i++)
            {
                if (position <= _cellViewOffsetArray[i])
                {
                    return i;
                }
            }
            return Mathf.Max(0, _cellViewOffsetArray.Count - 1);
        }

        /// <summary>
        /// Scrolls so that the point cellOffset (0..1) along the cell sits at scrollerOffset (0..1) along the view:
        /// at once when tweenTime is 0, else eased over tweenTime; then calls jumpComplete.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset, float cellOffset, bool useSpacing, TweenType tweenType, float tweenTime, Action jumpComplete)
        {
            if (_cellViewOffsetArray.Count == 0)
            {
                return;
            }
            dataIndex = Mathf.Clamp(dataIndex, 0, _cellViewOffsetArray.Count - 1);
            float start = dataIndex == 0 ? 0f : _cellViewOffsetArray[dataIndex - 1];
            float size = _cellViewOffsetArray[dataIndex] - start;
            float target = Mathf.Clamp(start + cellOffset * size - scrollerOffset * ViewSize, 0f, ScrollSize);
            tweening = false;
            if (tweenTime <= 0f)
            {
                SetScrollPosition(target, true);
                if (jumpComplete != null)
                {
                    jumpComplete();
                }
                return;
            }
            tweening = true;
            tweenFrom = scrollPosition;
            tweenTo = target;
            this.tweenTime = tweenTime;
            tweenElapsed = 0f;
            tweenComplete = jumpComplete;
        }

        /// <summary>Ends a running jump at once, at its target, and calls its jumpComplete.</summary>
        public void ForceTweenJumpComplete()
        {
            if (tweening)
            {
                SetScrollPosition(tweenTo, true);
                FinishTween();
            }
        }

        /// <summary>Jumps the cell at the middle of the view to the middle, then raises scrollerSnapped.</summary>
        public void Snap()
        {
            if (_cellViewOffsetArray.Count == 0)
            {
                return;
            }
            int index = GetCellViewIndexAtPosition(scrollPosition + ViewSize * 0.5f);
            JumpToDataIndex(index, 0.5f, 0.5f, true, TweenType.easeOutCubic, SnapTweenTime, () =>
            {
                if (scrollerSnapped != null)
                {
                    EnhancedScrollerCellView view = index < _activeCellViews.Count ? _activeCellViews[index] : null;
                    scrollerSnapped(this, index, index, view);
                }
            });
        }

        private void FinishTween()
        {
            tweening = false;
            Action complete = tweenComplete;
            tweenComplete = null;
            if (complete != null)
            {
                complete();
            }
        }

        private void Setup()
        {
            if (container == null)
            {
                GameObject containerObject = new GameObject("Container");
                container = containerObject.transform;
                container.SetParent(transform, false);
            }
            if (scrollRect == null)
            {
                scrollRect = GetComponent<ScrollRect>();
                if (scrollRect != null)
                {
                    scrollRect.onValueChanged.AddListener(OnScrollRectChanged);
                }
            }
        }

        private void Recycle(EnhancedScrollerCellView view)
        {
            if (view == null)
            {
                return;
            }
            if (cellViewWillRecycle != null)
            {
                cellViewWillRecycle(view);
            }
            view.gameObject.SetActive(false);
            if (prefabOf.ContainsKey(view))
            {
                recycled.Add(view);
            }
        }

        // A change of the ScrollRect that this scroller did not make is the player dragging the list.
        private void OnScrollRectChanged(Vector2 normalized)
        {
            if (settingScrollRect)
            {
                return;
            }
            tweening = false;
            tweenComplete = null;
            lastDragFrame = Time.frameCount;
            if (!dragging)
            {
                dragging = true;
                if (scrollerScrollingChanged != null)
                {
                    scrollerScrollingChanged(this, true);
                }
            }
            SetScrollPosition(normalized.x * ScrollSize, false);
        }

        private void SetScrollPosition(float position, bool moveScrollRect)
        {
            scrollPosition = Mathf.Clamp(position, 0f, ScrollSize);
            Setup();
            float normalized = ScrollSize > 0f ? scrollPosition / ScrollSize : 0f;
            if (moveScrollRect && scrollRect != null)
            {
                settingScrollRect = true;
                scrollRect.horizontalNormalizedPosition = normalized;
                settingScrollRect = false;
            }
            Vector3 at = container.localPosition;
            container.localPosition = new Vector3(-scrollPosition - ViewSize * 0.5f, at.y, at.z);
            for (int i = 0; i < _activeCellViews.Count; i++)
            {
                float start = i == 0 ? 0f : _cellViewOffsetArray[i - 1];
                float size = _cellViewOffsetArray[i] - start;
                _activeCellViews[i].transform.localPosition = new Vector3(start + size * 0.5f, 0f, 0f);
            }
            if (scrollerScrolled != null)
            {
                scrollerScrolled(this, new Vector2(normalized, 0f), scrollPosition);
            }
        }
    }
}
