/*
 * ShowResult reveals the result panel and writes GameGenerator.TotalTime into its time text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultController : MonoBehaviour
{
    public GameObject ResultPanel;
    public Text TimeText;

    public void ShowResult()
    {
        ResultPanel.SetActive(true);
        TimeText.text = "" + GameGenerator.TotalTime;
    }
}
