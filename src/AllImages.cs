/*
 * Holds the sprites the host loads from Images/0 and Images/1.
 */
using UnityEngine;

public class AllImages : MonoBehaviour
{
    public Sprite[] sprites;
}
