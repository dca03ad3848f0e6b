using UnityEngine;

namespace BHTree
{
    /// <summary>
    /// The object a tree acts on. Components are read when asked for, because ability trees are
    /// built while GameManager is still adding the character's components.
    /// </summary>
    public class Context
    {
        public GameObject gameObject;
        public Transform transform;

        public Character character => gameObject.GetComponent<Character>();
        public Animator animator => gameObject.GetComponent<Animator>();
        public Rigidbody2D rb => gameObject.GetComponent<Rigidbody2D>();
        public CapsuleCollider2D capsuleCollider => gameObject.GetComponent<CapsuleCollider2D>();
        public BoxCollider2D boxCollider => gameObject.GetComponent<BoxCollider2D>();
        public AbilityManager abilityManager => gameObject.GetComponent<AbilityManager>();

        public static Context CreateFromGameObject(GameObject gameObject)
        {
            Context context = new Context();
            context.gameObject = gameObject;
            context.transform = gameObject.transform;
            return context;
        }
    }
}
