/*
 * Loading page buttons: each one shows the transition panel and plays its closing animation, then
 * loads a scene once that animation completes; the main button opens SelectLevel and the test
 * button opens the test scene.
 */
using UnityEngine;
using DG.Tweening;

public class LoadingController : MonoBehaviour 
{
    [SerializeField]
	private Transform sceneChangePanel;

    public void OnClickBut()
    {
        Debug.Log("loadingTime.loadingPage.clickButTime: " + Time.realtimeSinceStartup);
        sceneChangePanel.gameObject.SetActive(true);
        PopWindowController.SceneEndAnima(sceneChangePanel, () =>
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("SelectLevel");
        });
    }

    public void OnClicTestBut()
    {
        sceneChangePanel.gameObject.SetActive(true);
        PopWindowController.SceneEndAnima(sceneChangePanel, () =>
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("test");
        });
    }
}
