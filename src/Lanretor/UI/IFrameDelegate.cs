namespace Lanretor.UI
{
	/// <summary>
	/// Told by a Frame about each step of its life on screen (FrameManager is the one).
	/// </summary>
	public interface IFrameDelegate
	{
		void FrameWillShow(Frame frame);
		void FrameDidShow(Frame frame);
		void FrameWillHide(Frame frame);
		void FrameDidHide(Frame frame);
		void FrameDidFocus(Frame frame);
		void FrameDidUnfocus(Frame frame);
	}
}
