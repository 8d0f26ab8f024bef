/*
 * Turns every model in modle together while the user drags across an NGUI widget. Drag events set
 * isDrag, and Update then rotates each model by both mouse axes as long as the left button is
 * held; two-finger drags only record the finger spread in distance.
 */
using UnityEngine;
using EasyAR;

public class TouchShow : MonoBehaviour
{

    /// <summary>
    /// 钻头 飞机  机车  油箱车
    /// </summary>
    public Transform[] modle;
    public UIEventListener eventListener;
    public BoxCollider containerBox;
    //触摸开始点击位置
    private Vector3 startTouchPos;
    //触摸结束点击位置
    private Vector3 endTouchPos;
    //鼠标点击起始位置
    private Vector3 startMousePos;
    //鼠标点击结束位置
    private Vector3 endMousePos;

    //鼠标在屏幕上移动的距离
    private float x;
    private float y;
    private bool isDrag;
    //触摸两个点的距离
    private float distance;
    //上一次的缩放大小
    private float beforeDistance;

    //缩放最大值和最小值
    public float minSclae = 0.5f;
    public float maxScale = 3;
    public float scalespeed = 0.05f;
    //获取鼠标滑动时 X Y 值的 速度
    private float speed = 100f;

    //对该变换的引用（获取模型）
    private int index = -1;
    void Start()
    {
        // These assignments replace any callbacks already on eventListener, so it must be set
        // before Start.
        eventListener.onDragStart = OnDragStartScreen;
        eventListener.onDrag = OnDragScreen;
        eventListener.onDragEnd = OnDragEndScreen;
    }


    void Update()
    {
        //计算旋转  
        if (Input.GetMouseButton(0) && isDrag)
        {
            RotateModels();
        }
        else
        {
            x = y = 0;
        }
    }

    private void RotateModels()
    {
        // Both axes are read again per model but give the same values within a frame, so every
        // model gets the same turn: Mouse X 0.5, Mouse Y -0.2, a 0.02 s frame and speed 100 give
        // Rotate(-1, -0.4, 0).
        for (int i = 0; i < modle.Length; i++)
        {
            //获取鼠标垂直移动距离
            y = Input.GetAxis("Mouse Y") * Time.deltaTime * speed;
            //获取鼠标水平移动距离
            x = Input.GetAxis("Mouse X") * Time.deltaTime * speed;
            //物体绕Y轴转动实现垂直转动
            modle[i].Rotate(-x, y, 0);

            // After the loop index holds the last model's position, or stays -1 if modle is empty.
            index = i;
        }
    }


    private void OnDragStartScreen(GameObject go)
    {
        Vector3 mPos = Vector3.zero;
        Touch[] _touches = Input.touches;
        // Start positions are recorded only for the mouse; a touch start changes nothing.
        if (_touches.Length == 0)
        {
            startTouchPos = Input.mousePosition;
        }
    }

    private void OnDragScreen(GameObject go, Vector2 delta)
    {
        ComputeDirectionType();
        isDrag = true;
    }
    private void OnDragEndScreen(GameObject go)
    {
        isDrag = false;
    }

    private void ComputeDirectionType()
    {
        Vector3 mPos = Vector3.zero;
        Touch[] _touches = Input.touches;
        bool isTou = false;
        //PC端
        if (_touches.Length == 0)
        {
            endTouchPos = Input.mousePosition;
            mPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        }
        //手机端
        else if (_touches.Length >= 2)
        {
            startTouchPos = _touches[0].position;
            endTouchPos = _touches[1].position;
            isTou = true;
        }

        if (isTou)
        {

            distance = Vector3.Distance(startTouchPos, endTouchPos);
        }
    }
}
