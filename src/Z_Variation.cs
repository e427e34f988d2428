/*
 * Holds one SpriteRenderer reference, SR, and no behaviour.
 */
using UnityEngine;

public class Z_Variation : MonoBehaviour
{
    public SpriteRenderer SR;
}
