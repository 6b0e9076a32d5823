using UnityEngine;

/// <summary>
/// The game's three sound effects.
/// </summary>
public class SoundController : MonoBehaviour
{
    private static SoundController instance;

    public AudioSource audioCrystal;
    public AudioSource audioRightJump;
    public AudioSource audioBadJump;

    public static SoundController Instance
    {
        get
        {
            if (instance == null)
            {
                var temp = FindObjectOfType<SoundController>();

                if (temp == null)
                {
                    instance = new GameObject(typeof(SoundController).ToString(),
                        typeof(SoundController)).GetComponent<SoundController>();
                }
                else
                {
                    instance = temp;
                }
            }

            return instance;
        }
        private set
        {
            if ((instance == null || instance == value) && value.GetComponent<SoundController>() != null)
            {
                instance = value;
            }
            else
            {
                DestroyImmediate(value);
            }
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// false mutes all three sources, true unmutes them.
    /// </summary>
    public void SwitchSound(bool state)
    {
        audioCrystal.mute = !state;
        audioRightJump.mute = !state;
        audioBadJump.mute = !state;
    }
}
