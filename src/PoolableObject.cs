/*
 * Base for pooled objects, with empty spawn and despawn hooks that subclasses may override.
 */
using UnityEngine;

public class PoolableObject : MonoBehaviour
{
    public virtual void OnSpawned()
    {

    }
    public virtual void OnDespawned()
    {

    }
}
