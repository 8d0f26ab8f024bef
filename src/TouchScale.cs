/*
 * Turns and pinch-zooms a target model through NGUI drag events. A drag sets isDrag, and Update
 * then turns target about Y by the horizontal mouse axis while the left button is down. Two-finger
 * drags compare the finger spread with the previous one and step the scale by scalespeed within
 * minSclae and maxScale.
 */
using UnityEngine;

//模型自由拖动
public class TouchScale : MonoBehaviour
{
    public Transform target;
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

    void Start()
    {

        // Assigning, not adding, replaces any callbacks already on these listener fields;
        // eventListener must be set before Start.
        eventListener.onDragStart = OnDragStartScreen;
        eventListener.onDrag = OnDragScreen;
        eventListener.onDragEnd = OnDragEndScreen;

    }


    /// <summary>
    /// Example: Mouse X 0.5, a 0.02 s frame and speed 100 give y = 1, so target turns 1 degree the
    /// other way about Y.
    /// </summary>
    void Update()
    {
        //计算旋转  
        if (Input.GetMouseButton(0) && isDrag)
        {
            //获取鼠标水平移动距离
            y = Input.GetAxis("Mouse X") * Time.deltaTime * speed;
            //物体绕Y轴转动实现水平转动
            target.Rotate(new Vector3(0, -y, 0));
        }
        else
        {
            //拖动结束
            x = y = 0;
        }
    }


    private void OnDragStartScreen(GameObject go)
    {
        Vector3 mPos = Vector3.zero;
        Touch[] _touches = Input.touches;
        if (_touches.Length == 0)
        {
            startTouchPos =Input.mousePosition;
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

            // beforeDistance starts at 0 and keeps its value between gestures, so the first
            // two-finger event always counts as a spread and grows the model.
            if (beforeDistance < distance)
            {
                if (target.localScale.x < maxScale)
                {
                    // Lerp clamps its factor to 1 once Time.time passes 0.05 s, so this sets every
                    // axis to x plus scalespeed: 1.0 becomes 1.05, and 2.98 becomes 3.03, just
                    // past maxScale.
                    target.localScale = Vector3.Lerp(target.localScale, new Vector3(target.localScale.x + scalespeed, target.localScale.x + scalespeed, target.localScale.x + scalespeed), Time.time * 20);
                }
            }
            else if (beforeDistance > distance)
            {
                if (target.localScale.x > minSclae)
                {
                    target.localScale = Vector3.Lerp(target.localScale, new Vector3(target.localScale.x - scalespeed, target.localScale.x - scalespeed, target.localScale.x - scalespeed), Time.time * 20);
                }
            }
            beforeDistance = distance;
        }
    }
}
