/*
 * Plays a list of sprite clips on an Image, one after another. Each clip waits its Delay, shows
 * its frames at its FPS and, if it loops, repeats until it is stopped. When a clip ends, the next
 * clip in the list starts, until the last one has played. A new clip marks a looping one Stopping
 * and waits until that clip leaves its loop and sets Wait. OnEnable starts the clip at nextIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimationController : MonoBehaviour
{
    private Image thisImage;
    public List<SpriteAnimation> Animations;

    private AnimationState animationState;

    public bool PlayOnAwake = false;

    private int nextIndex;

    private void Awake()
    {
        thisImage = GetComponent<Image>();

        // OnEnable starts the first clip of an enabled component, so Awake plays it only for a
        // disabled one.
        if (PlayOnAwake && !enabled)
            Play();

        for (int i = 0; i < Animations.Count; i++)
        {
            // An unnamed clip takes its index as its name, so the third clip becomes "2".
            if (Animations[i].Name == null)
                Animations[i].Name = i.ToString();
        }
    }

    public void Play()
    {
        if (Animations == null)
            return;
        StartCoroutine(Animating(Animations[0]));
    }
    public void Play(SpriteAnimation spriteAnimation)
    {
        StartCoroutine(Animating(spriteAnimation));
    }

    IEnumerator WaitStopAnimating()
    {
        while (animationState == AnimationState.Stopping)
        {
            yield return null;
        }

    }

    public void StopAnimating()
    {
        // With no clip playing there is nothing to stop, and a Stopping state would hold every
        // later Play.
        if (animationState != AnimationState.Wait)
            animationState = AnimationState.Stopping;
    }

    IEnumerator Animating(SpriteAnimation animation)
    {
        if (animationState == AnimationState.InLoop)

            animationState = AnimationState.Stopping;

        // This clip waits while an older one is Stopping; the older clip breaks its frame loop and
        // then sets Wait.
        yield return StartCoroutine(WaitStopAnimating());

        animationState = AnimationState.InProgress;

        yield return new WaitForSeconds(animation.Delay);

        if (animation.Loop)
            animationState = AnimationState.InLoop;

        do
        {
            foreach (var sprite in animation.Frames)
            {
                if (animationState == AnimationState.Stopping)
                {
                    break;
                }
                thisImage.sprite = sprite;
                // At 12 FPS, each frame stays on screen for about 0.083 seconds.
                yield return new WaitForSeconds(1f / animation.FPS);
            }
        } while (animationState == AnimationState.InLoop);

        animationState = AnimationState.Wait;
        if (nextIndex + 1 < Animations.Count)
        {
            nextIndex += 1;

            Play(Animations[nextIndex]);
        }
    }
    private void OnEnable()
    {
        Play(Animations[nextIndex]);
    }
    private void OnDisable()
    {
        animationState = AnimationState.Wait;
    }
}
