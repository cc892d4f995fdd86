/*
 * A ScriptableObject asset holds the serialized character array and indexes it on enable into a
 * key lookup and a pack grouping. Key and pack queries go through those dictionaries, while
 * IndexForCharacter scans the array, so array order defines the indices.
 */
using Characters;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "CharacterList", menuName = "Lanretor/Characters/New List")]
[System.Serializable]
public class CharacterList : ScriptableObject {
    [SerializeField]
    private CharacterData[] characters;
    private Dictionary<string, CharacterData> characterDict;
    private Dictionary<string, List<CharacterData>> packDict;
    private void OnEnable() {
        // Both lookups are rebuilt on each enable; Dictionary.Add throws on a duplicate or null
        // key, so character keys must be unique and set.
        characterDict = new Dictionary<string, CharacterData>();
        packDict = new Dictionary<string, List<CharacterData>>();
        for (int i = 0; i < characters.Length; i++) {
            CharacterData data = characters[i];
            characterDict.Add(data.key, data);
        }
        for (int i = 0; i < characters.Length; i++) {
            CharacterData data = characters[i];
            // An empty packKey means the character belongs to no pack.
            if (data.packKey.Length > 0) {
                if (!packDict.ContainsKey(data.packKey)) {
                    packDict[data.packKey] = new List<CharacterData>();
                }
                packDict[data.packKey].Add(data);
            }
        }
    }
    public CharacterData[] Characters {
        get { return characters; }
    }
    public CharacterData CharacterDataForKey(string key) {
        if (characterDict.ContainsKey(key)) {
            return characterDict[key];
        }
        return null;
    }
    /// <summary>
    /// Returns the first array position whose key matches, or -1 if none does.
    /// </summary>
    public int IndexForCharacter(string key) {
        int index = 0;
        foreach (CharacterData data in characters) {
            if (data.key == key) {
                return index;
            }
            index++;
        }
        return -1;
    }
    public CharacterData[] GetAll() {
        // A shallow copy, so callers can reorder the result without changing the asset, but they
        // share the same CharacterData objects.
        return (CharacterData[])characters.Clone();
    }
    public CharacterData[] CharactersForPack(string packKey) {
        List<CharacterData> list;
        // Returns null, not an empty array, for an unknown pack.
        if (!packDict.TryGetValue(packKey, out list) || list == null || list.Count == 0) {
            return null;
        }
        return list.ToArray();
    }
}
