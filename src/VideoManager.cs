/*
 * Runs a swiped strip of items under trans, some of which hold EasyAR video players. A press
 * records the pointer position, and a release toggles the top and bottom UI bars. A drag end
 * compares the swipe direction with screen-up and tweens the strip 405 units one step, tracking
 * the 1-based curIndex. Tapping a collider tagged Play starts the video on its parent. OnDel
 * deletes the current item's file and child, then resets the strip to the first item.
 */
using EasyAR;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VideoManager : MonoBehaviour
{
    public static VideoManager Instance;
    public UIEventListener eventListener;
    public Transform trans;
    public UIGrid grid;
    public GameObject objUpUI;
    public GameObject objDownUI;

    private bool isActive = true;
    /// <summary>
    /// 1-based position of the item in view. Calculate keeps it between 1 and trans.childCount, and
    /// OnDel resets it to 1.
    /// </summary>
    public int curIndex = 1;

    private RaycastHit rayHit;

    private VideoPlayerBehaviour videoPlayer;

    private GameObject play;

    private Vector3 startPos;
    private Vector3 endPos;

    private bool isPause;

    private string curFileName;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        eventListener.onPress = OnPressDrag;
        eventListener.onDragEnd = OnDragEnd;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            // The ray comes from the NGUI camera and reaches 100 units; only colliders tagged Play
            // respond.
            if (Physics.Raycast(ray, out rayHit, 100) && rayHit.collider.tag == "Play")
            {
                Play(rayHit.collider.gameObject);
            }
        }
    }

    void OnPressDrag(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            if (Input.touchCount >= 0)
            {
                startPos = Input.mousePosition;
            }
            else
            {
                startPos = Input.mousePosition;
            }
        }
        else
        {
            if (isActive)
            {
                objUpUI.SetActive(false);
                objDownUI.SetActive(false);
                isActive = false;
            }
            else
            {
                objUpUI.SetActive(true);
                objDownUI.SetActive(true);
                isActive = true;
            }
        }
    }

    void OnDragEnd(GameObject go)
    {
        if (Input.touchCount > 0)
        {
            endPos = Input.mousePosition;
        }
        else
        {
            endPos = Input.mousePosition;
        }
        Calculate();
    }

    void Calculate()
    {
        // Only the sign of the cross product's z sets the direction. A rightward swipe gives from
        // = (1,0,0) and up × from = (0,0,-1), so z ≤ 0 and the strip moves +405 with curIndex
        // decreasing. A leftward swipe gives z = 1 and moves the strip -405. A purely vertical
        // swipe gives z = 0 and counts as rightward.
        Vector3 from = (endPos - startPos).normalized;
        float angle = Vector3.Angle(Vector3.up, from);
        Vector3 cross = Vector3.Cross(Vector3.up, from);

        if (cross.z <= 0.0f)
        {
            // On the first item a rightward swipe does nothing, and on the last item a leftward
            // swipe does nothing.
            if (curIndex > 1)
            {
                // Each swipe adds a new TweenPosition, and OnOver removes it when it finishes. The
                // target x is taken from the current position.
                TweenPosition tp = trans.gameObject.AddComponent<TweenPosition>();
                tp.duration = 0.3f;
                tp.from = trans.localPosition;
                tp.to = new Vector3(trans.transform.localPosition.x + 405, 0, 0);
                EventDelegate.Add(tp.onFinished, OnOver);
                curIndex--;
            }
        }
        else if (cross.z > 0.0f)
        {
            if (curIndex < trans.childCount)
            {
                TweenPosition tp = trans.gameObject.AddComponent<TweenPosition>();
                tp.duration = 0.3f;
                tp.from = trans.transform.localPosition;
                tp.to = new Vector3(trans.transform.localPosition.x - 405, 0, 0);
                EventDelegate.Add(tp.onFinished, OnOver);

                curIndex++;
            }
        }

        // The page count is refreshed after every swipe, including one that moved nothing.
        PicGroup.Instance.RefNum(trans.childCount);
    }

    void OnOver()
    {
        Destroy(trans.gameObject.GetComponent<TweenPosition>());
    }

    void Play(GameObject obj)
    {
        videoPlayer = obj.transform.parent.GetComponent<VideoPlayerBehaviour>();
        // An active Play object marks a stopped video, so the video is opened and played and the
        // Play object is hidden.
        if (obj.activeSelf)
        {
            videoPlayer.Open();
            videoPlayer.Play();
            obj.SetActive(false);
            // Removing the handler before adding it keeps a single end handler per player, even
            // after repeated plays.
            videoPlayer.VideoReachEndEvent -= new EventHandler(OnVideoReachEndEvent);
            videoPlayer.VideoReachEndEvent += new EventHandler(OnVideoReachEndEvent);
        }
        else
        {
            videoPlayer.Close();
            videoPlayer.Stop();
            obj.SetActive(true);
        }
    }

    private void OnVideoReachEndEvent(object sender, System.EventArgs e)
    {
        // The player that reached its end is the sender, not the last one tapped.
        videoPlayer = (VideoPlayerBehaviour)sender;
        videoPlayer.Close();
        videoPlayer.Stop();
        // Shows the player's first child again once playback ends.
        videoPlayer.transform.GetChild(0).gameObject.SetActive(true);
    }

    void Pause(GameObject obj)
    {
        videoPlayer = obj.transform.parent.GetComponent<VideoPlayerBehaviour>();
        videoPlayer.Pause();
        play.SetActive(true);
        isPause = true;
    }

    void Stop(GameObject obj)
    {
        videoPlayer = obj.transform.parent.GetComponent<VideoPlayerBehaviour>();
        videoPlayer.Close();
        videoPlayer.Stop();
        play.SetActive(true);
    }

    public void OnDel()
    {
        // Because curIndex is 1-based, the current child sits at curIndex - 1. Files in the save
        // folder whose names equal that child's name are deleted.
        curFileName = trans.GetChild(curIndex - 1).name;
        DirectoryInfo folder = new DirectoryInfo(UIViewManger.SavePath);
        FileInfo[] files = folder.GetFiles();

        for (int i = 0; i < files.Length; i++)
        {
            string fileName = files[i].Name;

            if (fileName == curFileName)
            {
                files[i].Delete();
            }
        }

        // DestroyImmediate removes the child at once, so the grid reposition and the child count
        // below already leave it out.
        DestroyImmediate(trans.GetChild(curIndex - 1).gameObject);
        // The strip jumps back to the first item because its old offset no longer matches the
        // shortened list.
        trans.localPosition = new Vector3(0, 0, 0);
        curIndex = 1;
        grid.repositionNow = true;
        grid.Reposition();
        PicGroup.Instance.RefNum(trans.childCount);
    }

    public void OnShare()
    {

    }
}
