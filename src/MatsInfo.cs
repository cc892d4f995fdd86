using System;

/// <summary>
/// Material information of the prefab creator's data (an editor tool). Nothing in the game reads
/// it, so it holds no members; it only has to be a serializable class, shared by reference
/// (PrefabItemData.Copy).
/// </summary>
[Serializable]
public class MatsInfo
{
}
