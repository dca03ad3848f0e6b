/*
 * Base component that stores the Ability a spawned object belongs to.
 */
using UnityEngine;

public class AbilityObject : MonoBehaviour
{
    protected Ability ability;

    public void Setup(Ability ability){
        this.ability = ability;
    }
}
