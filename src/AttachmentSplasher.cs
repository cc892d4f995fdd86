/*
 * Declares a Splasher subtype that adds nothing to its base behaviour.
 */
using UnityEngine;

public class AttachmentSplasher : Splasher 
{
	
}
