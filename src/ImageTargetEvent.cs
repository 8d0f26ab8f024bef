/*
 * When its picture target is found, turns on each direct child and reports the target to
 * TargetManager one frame later. When the target is lost, it turns the children off and reports
 * the loss at once. The handlers are attached in Awake, after the base Awake has run.
 */
using System.Collections;
using UnityEngine;
using EasyAR;

/// <summary>
/// 识别图：识别到或丢失时，显示或隐藏识别图下的物体，并通知TargetManager
/// </summary>
public class ImageTargetEvent : ImageTargetBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        TargetFound += OnTargetFound;
        TargetLost += OnTargetLost;
    }

    //识别到
    void OnTargetFound(ImageTargetBaseBehaviour behaviour)
    {
        ShowObjects(true);
        StartCoroutine(FindTarget());
    }

    /// <summary>
    /// 下一帧再通知：趣味场景中ZSetactive要先按显示的物体选好模型(ZhiquTarget)
    /// </summary>
    IEnumerator FindTarget()
    {
        yield return null;
        TargetManager.Instance.FindTarget(Target);
    }

    //丢失
    void OnTargetLost(ImageTargetBaseBehaviour behaviour)
    {
        ShowObjects(false);
        TargetManager.Instance.LostTarget(Target);
    }

    /// <summary>
    /// 显示或隐藏识别图下的物体
    /// </summary>
    void ShowObjects(bool isShow)
    {
        // Only direct children are switched; deeper objects follow them through the hierarchy.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(isShow);
        }
    }
}
