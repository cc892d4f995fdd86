/*
 * Runs SkinIndexMapper lookups from the inspector's context menu, turning characterKey plus _key
 * into a skin index, or characterKey plus _index into a skin key, and logs the result.
 */
using UnityEngine;

public class SkinMapperTester : MonoBehaviour
{
    [SerializeField]
    private SkinIndexMapper mapper;

    public string characterKey;

    public short _index;
    public string _key;

    [ContextMenu("Key To Index")]
    public void TestKeyToIndex()
    {
        var result = mapper.GetSkinIndexForSkinKey(characterKey, _key);
        Debug.Log("TRIED FINDING: " + characterKey + " WITH KEY: " + _key + " RESULT IS: " + result);
    }

    [ContextMenu("Index To Key")]
    public void TestIndexToKey()
    {
        var result = mapper.GetSkinKeyForSkinIndex(characterKey, _index);
        Debug.Log("TRIED FINDING: " + characterKey + " WITH INDEX: " + _index + " RESULT IS: " + result);
    }
}
