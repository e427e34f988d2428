/*
 * Show enables the text with the message and a coroutine disables it after the given seconds; the
 * Toast that woke last is Toast.current.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    public static Toast current;
    public Text text;

    void Awake()
    {
        current = this;
    }
    public void Show(string message, float seconds)
    {
        StartCoroutine(Showing(message, seconds));
    }
    IEnumerator Showing(string message, float seconds)
    {
        text.text = message;
        text.enabled = true;
        yield return new WaitForSeconds(seconds);
        text.enabled = false;
    }
}
