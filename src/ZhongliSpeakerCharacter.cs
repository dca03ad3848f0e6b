/*
 * Handles the visuals of a speaker character. It finds its note particles, speaker model,
 * explosion effect and health bar among its children by name, and binds the bar to character. When
 * that character dies, it stops the notes, swaps the model for the explosion, unbinds and hides
 * the bar, and destroys the object after 0.5 seconds.
 */
using UnityEngine;
using UnityEngine.Assertions;
public class ZhongliSpeakerCharacter : MonoBehaviour
{
    public Character character;

    public ParticleSystem music;

    public GameObject speaker;

    public ParticleSystem speakerExplosion;

    public UIHealthBarController uIHealthBarController;
    // Start is called before the first frame update
    void Start()
    {
        // character must be assigned before Start; without it this component removes itself and
        // nothing is bound.
        if (character == null)
        {
            Debug.LogError("ZhongliSpeakerCharacter character null");
            Destroy(this);
            return;
        }
        music = transform.Find("MusicalNotes").GetComponent<ParticleSystem>();
        speaker = transform.Find("Myloud-speaker").gameObject;
        speakerExplosion = transform.Find("SpeakerExplosion").GetComponent<ParticleSystem>();
        uIHealthBarController = transform.Find("Canvas/HealthBar").GetComponent<UIHealthBarController>();
        
        character.CharacterInfo.OnDeath.AddListener(OnDeath);
        uIHealthBarController.BindCharacter(character);
    }

    private void OnDeath()
    {
        music.Stop();
        speaker.SetActive(false);
        speakerExplosion.gameObject.SetActive(true);
        uIHealthBarController.UnBindCharacter(character);
        uIHealthBarController.gameObject.SetActive(false);
        Destroy(gameObject, 0.5f);
    }
}
