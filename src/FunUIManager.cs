/*
 * Hooks the BtnBack child's click to a handler that sets Login as the scene name and then loads
 * the Loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FunUIManager : MonoBehaviour
{
    public UIButton btnBack;

   
    void Start()
    {
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        btnBack.onClick.Add(new EventDelegate(OnBack));
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnBack()
    {
        UIInfo.SceneName = "Login";
        SceneManager.LoadScene("Loading");
    }
}
