/*
 * Ability subclass that adds no members of its own.
 */
using UnityEngine;


public class MelleAttackAbility : Ability
{
    
}
