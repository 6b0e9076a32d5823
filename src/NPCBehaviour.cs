using UnityEngine;

public class NPCBehaviour : MonoBehaviour
{
    private GameObject hero;

    /// <summary>
    /// Keeps the hero and turns about Y to face it.
    /// </summary>
    public void InitVariable(GameObject hero)
    {
        this.hero = hero;
        Vector3 direction = hero.transform.position - transform.position;
        transform.rotation = Quaternion.Euler(0f, (float)System.Math.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0f);
    }
}
