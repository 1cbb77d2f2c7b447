/// <summary>
/// Declares no members of its own beyond those SpecificCharacter provides.
/// </summary>
public class npc013 : SpecificCharacter
{
}
