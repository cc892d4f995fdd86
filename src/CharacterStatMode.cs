/// <summary>
/// How a row of the character stats panel shows its value.
/// </summary>
public enum CharacterStatMode
{
    Stars,
    Number
}
