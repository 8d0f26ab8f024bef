/*
 * Shows a loading bar while the scene named in UIInfo.SceneName loads asynchronously. Start begins
 * the load; while isLoading is set, Update copies the load progress into the slider on each frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadingManager : MonoBehaviour
{
	private UISlider uiLoading;
	private bool isLoading = false;
	private AsyncOperation async;

	// Use this for initialization
	void Start()
	{
		uiLoading = transform.Find("Loading").GetComponent<UISlider>();

		LoadScene();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (isLoading == true)
		{
			uiLoading.value = async.progress;
		}
	}

	private void LoadScene()
	{
		isLoading = true;
		StartCoroutine(Load());
	}

	private IEnumerator Load()
	{
		async = SceneManager.LoadSceneAsync(UIInfo.SceneName);
		yield return async;

		// The flag is cleared only when progress reads exactly 1.
		if (async.progress == 1f)
		{
			isLoading = false;
		}
	}
}
