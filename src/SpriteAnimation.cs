using UnityEngine;

/// <summary>
/// One clip for SpriteAnimationController: frames shown at FPS after Delay seconds.
/// </summary>
[System.Serializable]
public class SpriteAnimation
{
    public string Name;
    public Sprite[] Frames;
    public int FPS = 12;
    public float Delay;
    public bool Loop;
}
