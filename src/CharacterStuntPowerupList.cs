using System.Collections.Generic;
using Daldedor.Powerups;
using UnityEngine;

/// <summary>
/// The stunt power-up definitions, one per power-up type.
/// </summary>
public class CharacterStuntPowerupList : ScriptableObject
{
    [SerializeField]
    private List<CharacterStuntPowerupDefinition> definitions = new List<CharacterStuntPowerupDefinition>();

    /// <summary>
    /// The definition for the power-up, or null when there is none.
    /// </summary>
    public CharacterStuntPowerupDefinition DefinitionForPowerup(PowerupType powerup)
    {
        foreach (CharacterStuntPowerupDefinition definition in definitions)
        {
            if (definition.powerup == powerup)
            {
                return definition;
            }
        }
        return null;
    }
}
