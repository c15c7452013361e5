/*
 * Plays the assigned clip through an AudioSource on the same object, adding one if missing,
 * whenever the Button is clicked, with the listener added on enable and removed on disable so it
 * is never registered twice.
 */
using UnityEngine;
using UnityEngine.UI; 

//Plays a press sound when a button is clicked. 

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MonoBehaviour
{

    public AudioClip buttonPressSound;

    Button button { get { return GetComponent<Button>(); } }
    AudioSource source { get { return GetComponent<AudioSource>(); } }

    void OnEnable()
    {
        if (source == null)
        {
            // The source property calls GetComponent on each access, so the component added here
            // is what it returns on the lines below.
            gameObject.AddComponent<AudioSource>();
        }

        source.clip = buttonPressSound;
        source.playOnAwake = false;
        button.onClick.AddListener(PlaySound);
    }

    void OnDisable()
    {
        button.onClick.RemoveListener(PlaySound);
    }

    void PlaySound()
    {
        source.PlayOneShot(buttonPressSound);
    }
}
