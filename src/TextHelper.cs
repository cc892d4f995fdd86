/*
 * Passes any string set on the write-only Value property straight to the assigned UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextHelper : MonoBehaviour
{
	public Text text;

	public string Value { set { text.text = value; } }
}
