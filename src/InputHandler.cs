using UnityEngine;

public class InputHandler : MonoBehaviour
{
    // The horizontal lock holds until the first tutorial is recorded, then the vertical one until the second is.
    public static bool HorizontalLock = PlayerPrefs.GetInt("FirstTutorial") == 0;
    public static bool VerticalLock = !HorizontalLock && PlayerPrefs.GetInt("SecondTutorial") == 0;
}
