/*
 * Defines an editor-created ability asset that stores one of sixteen ability kinds and the
 * experience it requires. Its constructor tags it with the ABILITY component type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Ability", menuName = "CreateAbility")]
public class Ability : Component
{
    public enum TYPE
    {
        GOOUTRESIST,
        IRONSTOMACH,
        GAMEBRAIN,
        DEEPSLEEP,
        SELFCONFIDENCE,
        NEATHABITS,
        STUDYLOVER,
        CANDIDLY,
        MOISTURE,
        SMALLEATER,
        FRIENDLY,
        HARDMENTAL,
        HARDPHYSICAL,
        GROOMMASTER,
        HOUSEHOLDMASTER,
        MUSCLEMASTER
    }

    public TYPE type;
    public int requiredExp;

    public Ability()
    {
        compoType = COMPONENT_TYPE.ABILITY;
    }
}
