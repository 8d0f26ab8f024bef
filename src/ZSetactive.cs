using EasyAR;
using UnityEngine;

/// <summary>
/// Each frame this picks the model in zhen at the same index as the active object in Target
/// (TargetManager.ZhiquTarget) and raises it; TargetManager turns it on once the page is unlocked.
/// zhen must be at least as long as Target.
/// </summary>
public class ZSetactive : MonoBehaviour
{
    public static ZSetactive Instance;
    public Transform GreatTransfrom;//初始化一个
    public GameObject zhenf;
    public Transform[] TargetTransfrom;
    public GameObject[] Target;//抓取成功后改变后的
    public GameObject[] zhen;//最终使用的
    public ZhiquAnim zhiqu;
   public float speed = 20;
    /// <summary>
    /// 记录是哪一个are模型，初始化为-1
    /// </summary>
    private int index = -1;
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        for (int i = 0; i < zhen.Length; i++)
        {
            zhen[i].SetActive(false);
            // Child 0 is the part that rises, and it starts at world y = -5.
            zhen[i].transform.GetChild(0).position = new Vector3(0, -5, 0);
        }

    }

    public void tiaozheng()
    {
    }
    void Update()
    {
        // Because TargetT and TargetF together cover every index, every model is reparented under
        // zhenf and placed at GreatTransfrom's local position each frame.
        WhoShouldShow();
        TargetT();
        TargetF();
    }
    void WhoShouldShow()
    {
        for (int Num = 0; Num < Target.Length; Num++)
        {
            if (Target[Num].activeSelf)
            {
                TargetManager.ZhiquTarget = zhen[Num].gameObject;
				// The model rises at speed units per second until world y reaches 17. With speed
				// 20, rising from -5 takes about 1.1 s.
				if (zhen[Num].transform.GetChild (0).position.y<17) {
					zhen[Num].transform.GetChild (0).Translate (Vector3.up * Time.deltaTime * speed, Space.World);
				}
				index = Num;
            }
            //当循环的次数不是激活对象次数的时候就会要隐藏
          	if (Num != index)
            {
                zhen[Num].SetActive(false);
                zhen[Num].transform.GetChild(0).position = new Vector3(0, -5, 0);
            }
        }
    }
    /// <summary>
    /// 辅助激活对象执行
    /// </summary>
    void TargetT()
    {
       
        for (int Num = 0; Num < Target.Length; Num++)
        {
            if (Target[Num].activeSelf)
            {
                zhen[Num].transform.SetParent(zhenf.transform);

                zhen[Num].transform.localPosition = GreatTransfrom.localPosition;
            }
        }
        
    }
    void TargetF()
    {

        for (int Num = 0; Num < Target.Length; Num++)
        {
            
            if (!Target[Num].activeSelf)
            {
                zhen[Num].transform.SetParent(zhenf.transform);
                zhen[Num].transform.localPosition = GreatTransfrom.localPosition;
            }
        }
    }
    public void OnPlay()
    {
        // ZhiquTarget is only ever assigned here while a target is active. Nothing here clears it.
        if (TargetManager.ZhiquTarget != null)
        {
            zhiqu = TargetManager.ZhiquTarget.GetComponent<ZhiquAnim>();
            zhiqu.PlayAnimation();
        }

    }
}
