using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatusController : MonoBehaviour
{
    public static Color BeadColor;
    public List<GameObject> Spikes;

    // The colour button's click: its colour and its beads become the ones being painted.
    public void OnClick()
    {
        BeadColor = GetComponent<Image>().color;
        GamePlayController controller = FindObjectOfType<GamePlayController>();
        controller.selectedSpikes = Spikes;
        controller.CurrentlySelectedButton = gameObject;
        SoundSettings.ClickSound.Play();
    }
}
