/*
 * Works under an EasyAR image target, which it finds in its parents at Start. On each render it
 * computes the target's four corner points once from the target size. In UV mode it renders the
 * scene through a hidden camera into a screen-sized texture and passes that texture and the
 * corners to the material. In Texture mode it assigns a fixed texture and disables itself.
 * GetTexture saves a cropped camera frame as a PNG and needs the hidden camera built first, and
 * OnDestroy releases the render texture and camera.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ModelUV : MonoBehaviour {

	/// <summary>
	/// Holds whichever instance ran Awake last.
	/// </summary>
	public static ModelUV Instance;

	public UVType uvType;

	public Texture2D texture;
	public UITexture uiTexture;

	public Material myMaterial;
	public Material colorMater;



	private Camera cam;

	private RenderTexture renderTexture;

	private Vector3 targetAnglePoint1;
	private Vector3 targetAnglePoint2;
	private Vector3 targetAnglePoint3;
	private Vector3 targetAnglePoint4;

	/// <summary>
	/// While its x is 0, the corners are treated as not yet computed.
	/// </summary>
	private Vector2 halfSize;

	private EasyAR.ImageTargetBaseBehaviour targetBehaviour;

	private string destination;

	void Awake(){

		Instance = this;
	}

	void Start () {

		targetBehaviour = GetComponentInParent<EasyAR.ImageTargetBaseBehaviour> ();

		gameObject.layer=31;

	}

	private void Renderprepare()
	{
		// Parented to the target, so the hidden camera follows it. It is created once and then
		// reset from the main camera on every call.
		if(!cam)
		{
			var go = new GameObject("__cam");
			cam = go.AddComponent<Camera>();
			go.transform.parent = transform.parent;//完成更新位置
			cam.hideFlags=HideFlags.HideAndDontSave;
		}
		cam.CopyFrom(Camera.main);
		cam.depth=0;
		cam.cullingMask=31;
		if(!renderTexture)
		{
			renderTexture=new RenderTexture(Screen.width,Screen.height,-50);
		}
		cam.targetTexture=renderTexture;
		cam.Render();
		GetComponent<Renderer>().material=colorMater;
		GetComponent<Renderer>().material.SetTexture("_MainTex",renderTexture);
	}
	private void Renderprepare(Texture2D texture)
	{
		if(!cam)
		{
			var go = new GameObject("__cam");
			cam = go.AddComponent<Camera>();
			go.transform.parent = transform.parent;//完成更新位置
			cam.hideFlags=HideFlags.HideAndDontSave;
		}
		cam.CopyFrom(Camera.main);
		cam.depth=0;
		cam.cullingMask=31;
		if(!renderTexture)
		{
			renderTexture=new RenderTexture(Screen.width,Screen.height,-50);
		}
		cam.targetTexture=renderTexture;
		cam.Render();

		myMaterial.mainTexture = texture;
		GetComponent<Renderer>().material=myMaterial;
		GetComponent<ModelUV>().enabled=false;
	}


	 public IEnumerator GetTexture(){

		yield return new WaitForEndOfFrame();

		RenderTexture mRender = new RenderTexture(Screen.width, Screen.height,-50);
		cam.targetTexture = mRender;
		cam.Render();
		RenderTexture.active = mRender;

         // Drops 200 pixels from each side: for 1280×720 it reads an 880×720 area starting at x =
         // 200.
         Texture2D mTexture = new Texture2D(Screen.width-400, Screen.height, TextureFormat.RGB24,false);
		mTexture.ReadPixels(new Rect(200,0,Screen.width-400,Screen.height), 0, 0, true);
         mTexture.Apply();
         cam.targetTexture = null;
         RenderTexture.active = null;
         GameObject.Destroy(mRender);
		 byte[] bytes = mTexture.EncodeToPNG();
		 GameObject.Destroy(mTexture);
		 destination="storage/sdcard0/DCIM/Camera/ARphoto";

		if(!Directory.Exists(destination))
		{
			Directory.CreateDirectory(destination);
		}
			
		// Each capture overwrites the same file name.
		File.WriteAllBytes(destination + "/Fly_image.png",bytes);

	}


	void OnWillRenderObject()
	{
		// halfSize是0 并且targetBehaviour存在 并且识别属性也存在
		if(halfSize.x==0&&targetBehaviour&&targetBehaviour.Target!=null)
		{
			// A target size of (0.2, 0.3) gives halfSize (0.1, 0.15) and corners at the parent
			// position ± 0.1 on x and ± 0.15 on z.
			halfSize=targetBehaviour.Target.Size*0.5f;
			targetAnglePoint1=transform.parent.position+new Vector3(-halfSize.x, 0, halfSize.y);
			targetAnglePoint2=transform.parent.position+new Vector3(-halfSize.x, 0, -halfSize.y);
			targetAnglePoint3=transform.parent.position+new Vector3( halfSize.x, 0, halfSize.y);
			targetAnglePoint4=transform.parent.position+new Vector3( halfSize.x, 0, -halfSize.y);

		}
		if(uvType==UVType.UV)
		{
			Renderprepare();
			GetComponent<Renderer>().material.SetVector("_Uvpoint1",new Vector4(targetAnglePoint1.x,targetAnglePoint1.y,targetAnglePoint1.z,1));
			GetComponent<Renderer>().material.SetVector("_Uvpoint2",new Vector4(targetAnglePoint2.x,targetAnglePoint2.y,targetAnglePoint2.z,1));
			GetComponent<Renderer>().material.SetVector("_Uvpoint3",new Vector4(targetAnglePoint3.x,targetAnglePoint3.y,targetAnglePoint3.z,1));
			GetComponent<Renderer>().material.SetVector("_Uvpoint4",new Vector4(targetAnglePoint4.x,targetAnglePoint4.y,targetAnglePoint4.z,1));
		}else if(uvType==UVType.Texture)
		{
			uiTexture.mainTexture=texture;
			Renderprepare(texture);

		}

	}


	void OnDestroy()
	{
		if(renderTexture)
		{
			// Uses DestroyImmediate for the render texture and for the hidden camera's object.
			DestroyImmediate(renderTexture);
		}
		if(cam)
		{
			DestroyImmediate(cam.gameObject);
		}
	}
}
