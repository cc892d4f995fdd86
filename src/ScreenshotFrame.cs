/*
 * Frame subclass whose show hook only runs the base Frame behavior.
 */
using Lanretor;
using Lanretor.UI;
using UnityEngine;

public class ScreenshotFrame : Frame
{
	protected override void DidShow()
	{
		base.DidShow();
	}
}
