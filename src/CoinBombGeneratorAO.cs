/*
 * Picks the owner's closest enemy and launches coinNum CoinBomb objects from the owner's position
 * toward it, giving each the ability and target before StartMove, then destroys itself after 1.5
 * seconds; with no enemy it destroys itself at once.
 */
using UnityEngine;
using UnityEngine.Assertions;
public class CoinBombGeneratorAO : AbilityObject
{
    public GameObject coinBomb;

    public int coinNum = 3;
    public AudioSource audioSource;

    Character target;
    private void Start()
    {
        target = CommonTool.FindCloestEnemy(ability.Owner);
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        audioSource.Play();
        for (int i = 0; i < coinNum; i++)
        {
            var obj = PoolManager.SpawnObject(coinBomb, ability.Owner.transform.position, Quaternion.identity);
            var cb = obj.GetComponent<CoinBomb>();
            cb.Setup(ability);
            cb.target = target;
            cb.StartMove();
        }
        Destroy(gameObject, 1.5f);
    }
}
