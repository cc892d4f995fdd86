/*
 * Logs from the context menu either this RectTransform's world position or that position turned
 * into screen pixels through the parent Canvas's world camera.
 */
using UnityEngine;
 
public class UIPositionTester : MonoBehaviour 
{
	[ContextMenu("Check Position")]
	public void RectPosition()
	{
		var rect = transform as RectTransform;

		Debug.Log(gameObject.name + " Worldpoint: " + rect.position);
	}

	[ContextMenu("Check Position WRT Camera")]
	public void RectPositionWRTCamera()
	{
		var rect = transform as RectTransform;
		var canvas = rect.GetComponentInParent<Canvas>();
		var worldCamera = canvas.worldCamera;
		var screenpoint = (Vector2) worldCamera.WorldToScreenPoint(rect.position);

		Debug.Log(gameObject.name + " Screenpoint: " + screenpoint);
	}
}
