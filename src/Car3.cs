/*
 * A trigger starts a countdown during which a ground material's texture slides left, and expiry
 * turns off lights and rotators and rearms the timer.
 */
using UnityEngine;

public class Car3 : TargetBase {

    // Use this for initialization
    public static Car3 Instance;
    /// <summary>
    /// Setting mainTextureOffset on this material changes every renderer that uses it.
    /// </summary>
    public Material jingche_ground;

    private float offest_x = 0;

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        if (isPlay)
        {
            // A fixed 0.01 step per frame: at 30 fps one second of play shifts the offset by 0.3,
            // at 60 fps by 0.6.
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
                for (int i = 0; i < roateList.Count; i++)
                {
                    roateList[i].enabled = false;
                }
                time = timer;
            }
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();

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
