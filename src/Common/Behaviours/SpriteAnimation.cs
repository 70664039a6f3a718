using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using RSG;
using CYVANO.Common.Utilities;

namespace CYVANO.Common.Behaviours
{
    /// <summary>
    /// Steps through `sprites` at `fps`, writing each frame to the SpriteRenderer, the Image, or
    /// both if both exist.
    /// </summary>
    public class SpriteAnimation : MonoBehaviour
    {

        public Sprite[] sprites; // Assign the images of the animation though this array.

        public float fps = 30;

        public bool playOnStart = false;
        public bool loopAnimation = false;
        public bool autoDestroy = false;


        public SpriteRenderer spriteRenderer = null; // Assign the target SpriteRenderer here, or leave null to search the game object this script is attached to.
        public Image image; // Assign the target Image here, or leave null to search the game object this script is attached to.

        /// <summary>
        /// Accumulated time and frame index are kept between plays, so a new play continues from
        /// the previous index; a finished non-looping play leaves the index at the first frame.
        /// </summary>
        private float deltaTime = 0;
        private int frame = 0;

        void Awake()
        {
            if (spriteRenderer == null) { spriteRenderer = gameObject.GetComponent<SpriteRenderer>(); } // SpriteRenderer
            if (image == null) { image = gameObject.GetComponent<Image>(); } // UnityEngine.UI.Image
        }

        void Start()
        {
            if (playOnStart)
            {
                // autoDestroy takes effect only when playback resolves, which a looping play never
                // does.
                PlayAnimationPromise(loopAnimation).Then(() =>
                {
                    if (autoDestroy) { Destroy(this.gameObject); }
                });
            }
        }

        public IPromise PlayAnimationPromise(bool loop)
        {
            return new Promise((resolve, reject) =>
            {
                // The promise resolves when the coroutine calls done, immediately if there are no
                // frames.
                StartCoroutine(PlayAnimationCoroutine(loop, resolve));
            });
        }

        public void PlayAnimation(bool loop)
        {
            StartCoroutine(PlayAnimationCoroutine(loop));
        }

        private IEnumerator PlayAnimationCoroutine(bool loop, System.Action done = null)
        {
            if ((sprites == null) || (sprites.Length == 0)) {
                Debug.Log("No frames to play");
                if (done != null) { done(); }
                yield break;
            }

            while (true)
            {
                deltaTime += Time.deltaTime;
                if (deltaTime > 1f / fps)
                {
                    // A slow frame skips ahead: at 30 fps a 0.1 s frame advances 3 sprites, and the
                    // remainder stays in deltaTime.
                    int framesToAdvance = (int)Mathf.Floor(deltaTime * fps);
                    deltaTime %= 1f / fps;
                    frame += framesToAdvance;

                    if (loop)
                    {
                        frame %= sprites.Length;
                    } else {
                        // A non-looping play ends as soon as the index passes the last sprite,
                        // leaving the last drawn sprite on screen and the index back at 0.
                        if (frame > sprites.Length - 1) {
                            frame = 0;
                            if (done != null) { done(); }
                            yield break;
                        }
                    }
                }
                

                if (spriteRenderer != null) { spriteRenderer.sprite = sprites[frame]; }
                if (image != null) { image.sprite = sprites[frame]; }

                yield return null;
            }
        }


        /// <summary>
        /// Playback begins in Start, after this method returns, so the settings assigned here apply
        /// to the first play.
        /// </summary>
        public static SpriteAnimation Spawn(Sprite[] frames, Transform parent = null, int fps = 30, bool playOnStart = true, bool loopAnimation = true, bool autoDestroy = false)
        {
            GameObject gObj = new GameObject(); gObj.name = "Spritesheet";
            // The new object takes the parent's layer.
            if (parent != null) { Layers.SetRecursively(gObj, parent.gameObject.layer); }
            gObj.AddComponent<SpriteRenderer>();

            SpriteAnimation spriteAnimation = gObj.AddComponent<SpriteAnimation>();
            spriteAnimation.sprites = frames;
            spriteAnimation.fps = fps;
            spriteAnimation.playOnStart = playOnStart;
            spriteAnimation.loopAnimation = loopAnimation;
            spriteAnimation.autoDestroy = autoDestroy;
           
            // worldPositionStays false places the object at the parent's local origin.
            if (parent != null) { gObj.transform.SetParent(parent, false); }

            return spriteAnimation;
        }
    }
}
