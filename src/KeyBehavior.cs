/*
 * Holds a public particle system reference on a key object.
 */
using UnityEngine;

public class KeyBehavior : MonoBehaviour {
    public ParticleSystem _ps;
}
