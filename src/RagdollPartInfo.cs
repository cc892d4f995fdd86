/*
 * Serializable record pairing a body part's key with the name pattern for finding its transform.
 */
using UnityEngine;

[System.Serializable]
public class RagdollPartInfo {
	public string key;
	public string primarySearch;
	public Transform transform;

	public RagdollPartInfo(string key, string primarySearch)
	{
		this.key = key;
		this.primarySearch = primarySearch;
	}

	public bool HasAttachment()
	{
		return transform != null;
	}

	public RagdollPartInfo Copy()
	{
		return new RagdollPartInfo(key, primarySearch);
	}
}
