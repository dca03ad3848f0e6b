/*
 * Holds the orbiting electric orbs and follows the owner. It spawns orbNum children spread evenly
 * around itself and re-parents to whichever character is swapped in. It is destroyed after
 * liveTime, together with its children.
 */
using UnityEngine;

public class ElectroSlimeEAO : AbilityObject
{
    public GameObject pfESingle;
    public float liveTime = 12f;

    public int orbNum = 3;

    private void Start()
    {
        transform.SetParent(ability.Owner.transform);
        Singleton<CharacterManager>.Instance.OnCharacterSwaped += CharacterSwapedHandler;
        for (int i = 0; i < orbNum; i++)
        {
            ElectroSlimeESingleAO tempA = Instantiate(pfESingle, transform).GetComponent<ElectroSlimeESingleAO>();
            tempA.Setup(ability);
            tempA.aroundPoint = transform;
            // This uses integer division: 3 orbs get 0, 120 and 240 degrees, while 7 would get
            // steps of 51, not 51.43.
            tempA.angled= i * (360/orbNum);
        }
        Destroy(gameObject, liveTime);
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the manager from calling this handler after the object is destroyed.
        Singleton<CharacterManager>.Instance.OnCharacterSwaped -= CharacterSwapedHandler;

    }
    private void CharacterSwapedHandler(Character oldCharacter, Character newCharacter)
    {
        transform.SetParent(newCharacter.transform);
        transform.localPosition = Vector3.zero;
    }
}
