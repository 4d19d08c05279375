/*
 * Runs the in-game overlays. Start caches the game-over panel's colour and hides that panel, its
 * first child and the item details panel. Each frame, Escape plays the pause panel's "ShowHide"
 * animation and flips Time.timeScale between 0 and 1, and M toggles the cursor. The pause-menu
 * buttons resume play or load scene 0, and both set timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasManager : MonoBehaviour
{
	public Image gameOverPanel;
	Color gameOverColor;

	//inventory - stats
	public GameObject statsPanel;
	public GameObject itemDetailsPanel;
	public Animator escPanelAnimCtrl;
	public Animator keybindingAnimCtrl;
	// Use this for initialization
	void Start()
	{
		gameOverColor = gameOverPanel.color;
		gameOverPanel.transform.GetChild(0).gameObject.SetActive(false);
		gameOverPanel.gameObject.SetActive(false);

		itemDetailsPanel = GameObject.Find("ItemDetailsPanel");
		statsPanel = GameObject.Find("StatsPanel");

		itemDetailsPanel.SetActive(false);

	}

	void Update()
	{
		//ESC
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			escPanelAnimCtrl.SetTrigger("ShowHide");
			// Only an exact 1 counts as running, so any other scale, 0 included, resumes at 1.
			if (Time.timeScale == 1)
			{
				Time.timeScale = 0;
			}
			else
			{
				Time.timeScale = 1;
			}
		}

		//m button
		if (Input.GetKeyDown(KeyCode.M))
		{
			HideMouse();
		}

	}

	///FUNCTIONS
	///////////CURSOR
	void HideMouse()
	{
		Cursor.visible = !Cursor.visible;
	}

	public void EnableGameOverPanel()
	{
		gameOverPanel.gameObject.SetActive(true);
		// Each call raises alpha by 0.1 and schedules itself again 0.2 s later. From alpha 0 that
		// takes about ten calls, or about 2 s, before the first child is shown. Invoke runs on
		// scaled time, so the fade does not advance while timeScale is 0.
		if (gameOverColor.a < 1)
		{
			gameOverColor.a += .1f;
			Invoke("EnableGameOverPanel", .2f);
			gameOverPanel.color = gameOverColor;
		}
		else
		{
			gameOverPanel.transform.GetChild(0).gameObject.SetActive(true);
		}

	}

	//ESC Window
	public void Continue()
	{
		escPanelAnimCtrl.SetTrigger("ShowHide");
		Time.timeScale = 1;
	}

	public void Keybinding()
	{
		keybindingAnimCtrl.SetTrigger("ShowHide");
	}
	public void BackToManu()
	{
		// The scale is reset first so that the loaded scene does not start paused.
		Time.timeScale = 1;
		SceneManager.LoadScene(0);
	}
}
