using UnityEngine;

/// <summary>
/// Plays the crystal's animation when a Player-tagged object enters its trigger.
/// </summary>
public class CrystalBehaviour : MonoBehaviour
{
    [SerializeField]
    private Animation _anim;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            _anim.Play();
        }
    }
}
