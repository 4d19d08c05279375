/*
 * Drives the main menu buttons. Play shows a load screen and asynchronously loads build index 1,
 * with a slider tracking the progress. Tutorial and Credits fire a show/hide animator trigger on
 * their panels, one button opens a web page, and Quit exits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{    
    public Animator keybindingAnimCtrl;
    public Animator creditsAnimCtrl;
    public GameObject loadScreen;
    public Slider loadSlider;


    //load next scene in build order, eg MainMenue->MainScene
    public void PlayGame()
    {
        loadScreen.SetActive(true);
        StartCoroutine(SceneLoader());
    }

    //Asyn scene loader
    IEnumerator SceneLoader()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(1);

        while(!operation.isDone)
        { 
            // Async loading reports progress only up to 0.9 before scene activation, so dividing
            // by 0.9 maps that to a full slider. For example, 0.45 shows as 0.5.
            float progress = Mathf.Clamp01(operation.progress / .9f);
            loadSlider.value = progress;
            
            Debug.Log(progress);
            // Waits one frame between progress updates until the load finishes.
            yield return null;
        }
    }
     
    public void Settings()
    {

    }

    public void Tutorial()
    {
        keybindingAnimCtrl.SetTrigger("ShowHide");
    }

    public void Credits()
    {
        creditsAnimCtrl.SetTrigger("ShowHide");
    }

    public void Kickstarter()
    {
        Application.OpenURL("https://www.kickstarter.com/projects/example-creator/example-project");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
