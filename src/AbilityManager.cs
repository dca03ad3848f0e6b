/*
 * Keeps a registry of Ability instances that can be looked up by numeric ID or by AbilityKind: a
 * kind maps to an ID, and that ID maps to the Ability. RegisterAbility fills both maps, and each
 * lookup logs a warning and returns null when a key is missing.
 */
using System.Collections.Generic;
using UnityEngine;


public class AbilityManager : MonoBehaviour
{
    /// <summary>
    /// Each kind resolves to one ID. Registering a kind again points it at the new ID, but the
    /// earlier ID stays reachable through GetAbilityByID.
    /// </summary>
    private Dictionary<AbilityKind, int> kind2IDDict = new Dictionary<AbilityKind, int>();
    private Dictionary<int, Ability> ID2AbilityDict = new Dictionary<int, Ability>();
    public void RegisterAbility(Ability ability)
    {
        if(ID2AbilityDict.ContainsKey(ability.AbilityInfo.abilityID)){
            Debug.LogWarning("AbilityManager RegisterAbility abilityID already exist");
        }
        if(kind2IDDict.ContainsKey(ability.AbilityInfo.abilityKind)){
            Debug.LogWarning("AbilityManager RegisterAbility abilityKind already exist");
        }
        // A duplicate only logs a warning; the later registration overwrites the entry in both
        // maps.
        ID2AbilityDict[ability.AbilityInfo.abilityID] = ability;
        kind2IDDict[ability.AbilityInfo.abilityKind] = ability.AbilityInfo.abilityID;
    }
    public Ability GetAbilityByKind(AbilityKind kind){
        if(!kind2IDDict.ContainsKey(kind)){
            Debug.LogWarning("AbilityManager GetAbilityByKind kind not found");
            return null;
        }
        if(!ID2AbilityDict.ContainsKey(kind2IDDict[kind])){
            Debug.LogWarning("AbilityManager GetAbilityByKind ID not found");
            return null;
        }
        return ID2AbilityDict[kind2IDDict[kind]];
    }
    public Ability GetAbilityByID(int abilityID){
        if(!ID2AbilityDict.ContainsKey(abilityID)){
            Debug.LogWarning(string.Format("AbilityManager GetAbilityByID ID{0} not found", abilityID));
            return null;
        }
        return ID2AbilityDict[abilityID];
    }
    public void SetNextComboAbility(AbilityKind kind, Ability ability, float existTime){
        
    }
}
