/*
 * On Awake, the object's first two children's AudioSources become the static success and click
 * sounds, so child order matters.
 */
using UnityEngine;

public class SoundSettings : MonoBehaviour
{
    public static AudioSource SuccessSound;
    public static AudioSource ClickSound;

    void Awake()
    {
        SuccessSound = transform.GetChild(0).GetComponent<AudioSource>();
        ClickSound = transform.GetChild(1).GetComponent<AudioSource>();
    }
}
