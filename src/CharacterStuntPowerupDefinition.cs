using System;
using Daldedor.Powerups;
using UnityEngine;

/// <summary>
/// The power-up a character's full stunt bar gives: its icon, its localized name and the
/// power-up item that is spawned.
/// </summary>
[Serializable]
public class CharacterStuntPowerupDefinition
{
    public PowerupType powerup;
    public Sprite sprite;
    public string powerupTextKey;
    public GameObject powerupPrefab;
}
