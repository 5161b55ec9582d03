/*
 * A marker component with no behaviour of its own.
 */
using UnityEngine;

public class GlowSprite : MonoBehaviour
{
}
