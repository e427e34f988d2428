// Stand-in for the iTween tweening library: ScaleTo over game time.
using System.Collections;
using UnityEngine;

/// <summary>
/// Scales linearly in this stub, unlike iTween, whose default easing is easeOutExpo.
/// </summary>
public class iTween : MonoBehaviour
{
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        target.AddComponent<iTween>().StartCoroutine(Scale(target.transform, scale, time));
    }

    static IEnumerator Scale(Transform target, Vector3 scale, float time)
    {
        Vector3 from = target.localScale;
        for (float t = Time.deltaTime; ; t += Time.deltaTime)
        {
            yield return null;
            target.localScale = new Vector3(Mathf.Lerp(from.x, scale.x, t / time), Mathf.Lerp(from.y, scale.y, t / time), Mathf.Lerp(from.z, scale.z, t / time));
            if (t >= time) yield break;
        }
    }
}
