/*
 * Holds a particle system reference on a chest object.
 */
using UnityEngine;

public class ChestContainer : MonoBehaviour
{
    public ParticleSystem _ps;
}
