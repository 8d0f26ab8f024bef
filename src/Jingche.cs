/*
 * Scrolls a ground texture while playing. PlayAnimation turns the lights on, enables roateList if
 * isRoate is set and sets isPlay if isTimer is set. While isPlay holds, each Update shifts the
 * horizontal offset of jingche_ground and counts time down; at zero it stops the audio, darkens
 * the lights, disables roateList and reloads time.
 */
using UnityEngine;

public class Jingche : TargetBase {
    public static Jingche Instance;

    public Material jingche_ground;
    private float offest_x;

    public override void Awake ()
    {
        base.Awake ();

        Instance = this;
    }

    // Use this for initialization
    public override void Start ()
    {
        base.Start ();
    }
	
    // Update is called once per frame
    public override void Update ()
    {
        base.Update ();

        if (isPlay)
        {
            // The step is per frame, not per second: at 60 frames per second the offset moves 0.6
            // each second, and at 30 it moves 0.3. offest_x is never reset, so each play continues
            // from where the last one stopped.
            offest_x -= 0.01f;
            jingche_ground.mainTextureOffset = new Vector2(offest_x, 0);

            time -= Time.deltaTime;
            if (time <= 0)
            {
                isPlay = false;
                if (lights != null)
                {
                    lights.SetActive(false);
                }
                audio.Stop();

                for (int i = 0; i < roateList.Count; i++)
                {
                    roateList[i].enabled = false;
                }

                time = timer;
            }
        }
    }

    public override void PlayAnimation ()
    {
        base.PlayAnimation ();

        if (isTimer)
        {
            isPlay = true;
        }

        if (lights != null)
        {
            lights.SetActive(true);
        }

        if (isRoate)
        {
            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = true;
            }
        }
    }
}
