namespace Lanretor.UI {
	using UnityEngine;
	using System.Collections;
	using System;

	/// <summary>
	/// Keeps a stack of frames whose top is the current frame, reparents each shown frame under
	/// this object and relays frame lifecycle events to an optional callback.
	/// </summary>
	public class FrameManager : MonoBehaviour, IFrameDelegate {
		System.Collections.Stack _frameStack;
		public IFrameDelegate callback;

		#region Properties
		/// <summary>
		/// Created on first use, so the stack is never null even before any frame is shown.
		/// </summary>
		System.Collections.Stack FrameStack {
			get {
				if (_frameStack == null) {
					_frameStack = new System.Collections.Stack();
				}
				
				return _frameStack;
			}
		}

		private Frame currentFrame;
		public Frame CurrentFrame { get { return currentFrame; } }
		#endregion

		#region Public methods
		/// <summary>
		/// A null frame sets currentFrame to null without touching the stack, so the stack and
		/// currentFrame can disagree after a null push.
		/// </summary>
		private void Push(Frame frame, bool animated) {
			currentFrame = frame;
			if (currentFrame != null) {
                currentFrame.transform.SetParent(transform);
				currentFrame.frameDelegate = this;
				currentFrame.parent = this;
				FrameStack.Push(currentFrame);
				currentFrame.Show(animated);
			}
		}

		/// <summary>
		/// A minimise leaves the frame on the stack, while a hide pops it. Either way the old
		/// current frame is hidden, and the new top, if any, becomes current.
		/// </summary>
		private void Pop(bool animated = true, bool shouldDestroy = true, bool shouldMinimize = false) {
			if (FrameStack.Count > 0 && !shouldMinimize) {
				FrameStack.Pop ();
			}
            // FrameDidHide reads these flags once the hide finishes, and they decide whether the
            // object is destroyed or only deactivated.
			if (currentFrame != null) {
	            currentFrame.needsDestroy = shouldDestroy;
	            currentFrame.needsMinimize = shouldMinimize;
				currentFrame.Hide(animated);
			}

			// After a minimise the hidden frame is still on the stack, so the frame beneath it
			// becomes current instead.
			var nextIndex = shouldMinimize ? Array.IndexOf(FrameStack.ToArray(), currentFrame) + 1 : 0;
			if (nextIndex < FrameStack.Count)
			{
				currentFrame = FrameFromTop(nextIndex);

				// We want to reactivate the frame so we can transition back into it
				if (!currentFrame.gameObject.activeInHierarchy)
				{
					currentFrame.gameObject.SetActive(true);
				}

				currentFrame.DidFocus();
			}
			else
			{
				// With an empty stack there is no current frame, and the loops in PopToIdentifier
				// and HideAll stop on this.
				currentFrame = null;
			}
		}

		private void FocusFrame(Frame frame) {
			if (frame != null && !frame.isFocused) {
				frame.DidFocus();
			}
		}

		private void UnfocusFrame(Frame frame) {
			if (frame != null && frame.isFocused) {
				frame.DidUnfocus();
			}
		}

		/// <summary>
		/// Show the specified frame over the current frame
		/// </summary>
		/// <param name="nextFrame">Next frame.</param>
		/// <param name="animated">If set to <c>true</c> animated.</param>
		public virtual void Show(Frame nextFrame, bool animated = true) {
			// The old frame must lose focus before the push replaces currentFrame, because Push
			// overwrites the only reference to it.
			UnfocusFrame(currentFrame);
			Push(nextFrame, animated);
			FocusFrame(currentFrame);
		}

		/// <summary>
		/// Unique show hides all frames before displaying this new frame
		/// </summary>
		/// <param name="frame">Frame.</param>
		/// <param name="animated">If set to <c>true</c> animated.</param>
		public void ShowUnique(Frame frame, bool animated = true) {
			// Every frame is popped and destroyed first, so the new frame ends up as the only
			// entry on the stack.
			HideAll(animated);
			Push(frame, animated);
			FocusFrame(currentFrame);
		}

		/// <summary>
		/// Used when needing to display something on top of the current Frame. 
		/// We do not want to change focus to this frame though
		/// </summary>
		/// <param name="nextFrame">Next frame.</param>
		/// <param name="animated">If set to <c>true</c> animated.</param>
		public void ShowOnTop(Frame nextFrame, bool animated = true) {
			// The frame underneath is not unfocused, so both it and the new frame can report focus
			// at the same time.
			Push(nextFrame, animated);
			FocusFrame(currentFrame);
		}

		/// <summary>
		/// Pops and destroys frames from the top until one with a matching Identifier is current.
		/// If no frame matches, the whole stack is emptied.
		/// </summary>
		public virtual void PopToIdentifier(string frameID, bool animated = true) {
			while (currentFrame != null) {
				if (currentFrame.Identifier == frameID) {
					break;
				} else {
					UnfocusFrame(currentFrame);
					Pop(animated);
				}
			}
		}

		/// <summary>
		/// Works like PopToIdentifier, except the next frame is read back from the top of the stack
		/// after each pop.
		/// </summary>
		public void HideToIdentifier(string frameID, bool animated = true) {
			var frame = currentFrame;
			while (frame != null) {
				if (frame.Identifier == frameID) {
					break;
				} else {
					Debug.Log("FRAMEID: " + frame.Identifier + " " + frameID + " ");
					UnfocusFrame(frame);
					Pop(animated, true, false);
					frame = FrameFromTop(0);
				}
			}
		}

		/// <summary>
		/// Minimised frames stay on the stack, so the loop steps down by index instead of popping.
		/// It is bounded by FrameCount, and FrameFromTop returns null past the end.
		/// </summary>
		public void MinimizeToIdentifier(string frameID, bool animated = true) {
			var frame = currentFrame;
			for (var i = 0; i < FrameCount(); i++) {
				if (frame.Identifier == frameID) {
					break;
				} else {
					Debug.Log("FRAMEID: " + frame.Identifier + " " + frameID + " ");
					UnfocusFrame(frame);
					frame.needsDestroy = false;
					frame.needsMinimize = true;
					frame.Hide(animated);
					frame = FrameFromTop(i + 1);
				}
			}
		}
		#endregion

		public virtual void HideCurrent(bool animated = true) {
			UnfocusFrame(currentFrame);
			Pop(animated, true);
			FocusFrame(currentFrame);
		}

		public virtual void MinimizeCurrent(bool animated = true) {
			UnfocusFrame(currentFrame);
			Pop(animated, false, true);
			FocusFrame(currentFrame);
		}

		/// <summary>
		/// Empties the stack top first, unfocusing and destroying each frame in turn.
		/// </summary>
		public virtual void HideAll(bool animated = true) {
			while (currentFrame != null) {
				UnfocusFrame(currentFrame);
				Pop(animated, true);
			}
		}

		#region IFrameDelegate
		public void FrameWillShow(Frame frame) {
			if (callback != null) {
				callback.FrameWillShow(frame);
			}
		}

		public void FrameDidShow(Frame frame) {
			if (callback != null) {
				callback.FrameDidShow(frame);
			}
		}

		public void FrameWillHide(Frame frame) {
			if (callback != null) {
				callback.FrameWillHide(frame);
			}
		}

		/// <summary>
		/// The callback hears about the hide before the frame is destroyed, so it still receives a
		/// live object.
		/// </summary>
		public void FrameDidHide(Frame frame) {
			if (callback != null) {
				callback.FrameDidHide(frame);
			}
            if (frame.needsDestroy)
            {
                Destroy(frame.gameObject);
            }
            if (frame.needsMinimize)
            {
                frame.gameObject.SetActive(false);
            }
        }

		public void FrameDidFocus(Frame frame) {
		}

		public void FrameDidUnfocus(Frame frame) {

		}
		#endregion

		#region GENERAL
		/// <summary>
		/// Gets the number of frame within the stack
		/// </summary>
		/// <returns>The count.</returns>
		public int FrameCount() {
			return FrameStack.Count;
		}

		/// <summary>
		/// Frames from end.  Return null if out of bounds
		/// </summary>
		/// <returns>The from end.</returns>
		/// <param name="index">Index.</param>
		public Frame FrameFromTop(int index) {
			var array = FrameStack.ToArray ();

			if (index < array.Length) {
				return (Frame)array [index];
			} else {
				return null;
			}
		}
		#endregion
	}
}
