/*
 * Shared base for triggerable scene targets: subclasses call these virtual methods first, so Start
 * captures the countdown length, Update refreshes the animator state they read, and PlayAnimation
 * starts the optional sound.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class TargetBase : MonoBehaviour
{

    public Animator animator;
    public AnimatorStateInfo stateInfo;
    public string idleAnimationName;
    public string needPlayAnimationName;
    public string possAnimationName;
    public AudioSource audio;

    public bool isPlay;

    [Tooltip("是否启用倒计时")]
    public bool isTimer;
    public float time;

    [HideInInspector]
    public float timer;

    public GameObject lights;

    public bool isRoate;

    public List<Roate> roateList;
    
    public bool isHide;
    public GameObject hideObject;

    // Use this for initialization

    public virtual void Awake()
    {

    }
    public virtual	void Start ()
    {
        if (isTimer)
        {
            // timer keeps the inspector value of time so subclasses can count time down to zero
            // and restore it afterwards.
            timer = time;
        }
	}
	
	// Update is called once per frame
	public virtual void Update ()
    {
        if (animator)
        {
            stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        }

    }
    public virtual void PlayAnimation()
    {
        if (audio)
        {
            audio.Play();
        }
    }
}
