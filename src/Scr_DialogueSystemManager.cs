/*
 * Runs NPC conversations in a UI panel. SetUpNewDialogue picks the lines from the QuestManager's
 * state for the quest. An inactive quest adds the offer after the NPC's lines. An active one first
 * takes matching items from the inventory and reports kills, then uses the progress lines. A
 * completed one uses the thank-you lines. NextDialogue steps through the lines and pauses on the
 * last one for an accept or reject choice when the quest is unstarted. On a completed quest it
 * spawns the reward when the conversation ends. CloseDialogue resets everything, and it also runs
 * when the player is more than 3 units away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Scr_DialogueSystemManager : MonoBehaviour
{
	//singleton
	public static Scr_DialogueSystemManager DialogueManagerInstance;

	//new dialogue
	string[] dialogueLines;
	GameObject buttonsPanel;
	GameObject dialoguePanel;
	GameObject questButtonsPanel;
	Text nameText;
	Text dialogueText;
	/// <summary>
	/// Index of the line being shown. CloseDialogue resets it to 0, so the next conversation starts
	/// at its first line.
	/// </summary>
	int currentDialogueState = 0;
	string[] completeDialog;
	AudioSource audio;
	Interaction_Scr interObj;
	Transform player;
	Scr_Inventory playerInventory;
	/// <summary>
	/// -1 means no quest. Set on each setup and cleared on close.
	/// </summary>
	int questID = -1;


	void Awake()
	{
		if (DialogueManagerInstance != null && DialogueManagerInstance != this)
		{
			// Here a duplicate destroys its whole GameObject, not just this component.
			Destroy(gameObject);
		}
		else
		{
			DialogueManagerInstance = this;
		}
	}
	// Use this for initialization
	void Start()
	{
		dialoguePanel = transform.Find("DialoguePanel").gameObject;
		dialogueText = dialoguePanel.transform.Find("DialogueText").GetComponent<Text>();
		nameText = dialoguePanel.transform.Find("NamePanel").GetChild(0).GetComponent<Text>();
		buttonsPanel = dialoguePanel.transform.Find("ButtonsPanel").gameObject;
		// Found by name across the scene, not under this object.
		questButtonsPanel = GameObject.Find("QuestButtonPanel").gameObject;

		buttonsPanel.SetActive(false);
		questButtonsPanel.SetActive(false);
		dialoguePanel.transform.gameObject.SetActive(false);
		player = GameObject.FindGameObjectWithTag("Player").transform;
		playerInventory = player.GetComponent<Scr_Inventory>();
		audio = dialoguePanel.GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update()
	{
		// Only a conversation opened with an Interaction_Scr gets the range check. Without one,
		// the panel stays open until it is closed some other way.
		if (dialoguePanel.activeSelf && interObj)
		{
			float distToTarget = Vector3.Distance(player.position, interObj.transform.position);

			if (distToTarget > 3)
			{
				CloseDialogue();
			}
		}
	}

	public void SetUpNewDialogue(string[] _dialogueLines, string _name, int _questID, Interaction_Scr interScr = null, AudioClip _audioClip = null, bool shopAvailable = false)
	{

		// A negative ID skips all quest handling and uses the NPC's own lines.
		if (_questID > -1)
		{
			//			unactivated quest
			if (!QuestManager.QuestManagerInstance.isQuestActive(_questID))
			{
				string[] addDialogTemp = QuestManager.QuestManagerInstance.GetQuestDialog(_questID).DialogLines;
				// Example: 2 NPC lines plus 3 quest lines give a 5-line array, with the offer at
				// indexes 2–4.
				completeDialog = new string[_dialogueLines.Length + addDialogTemp.Length];
				_dialogueLines.CopyTo(completeDialog, 0);
				addDialogTemp.CopyTo(completeDialog, _dialogueLines.Length);
				dialogueLines = completeDialog;
			}
			//			activated quest
			else if (QuestManager.QuestManagerInstance.isQuestActive(_questID))
			{
				// Enemies are reported next, and the matching items are only removed from the
				// inventory after that. Entries equal to 0 are skipped.
				List<int> currentQuestItemsID = QuestManager.QuestManagerInstance.VeryfyQuestItems(_questID, playerInventory.GetInventoryItemsIDsList());

				Scr_LittleKnightStats _playerStats = player.GetComponent<Scr_LittleKnightStats>();

				if (_playerStats)
				{
					QuestManager.QuestManagerInstance.VeryfyQuestEnemies(_questID, _playerStats.charactersKilled);
				}

				// removing items
				foreach (int currentItem in currentQuestItemsID)
				{
					if (currentItem != 0)
					{
						playerInventory.RemoveItemByID(currentItem);
					}
				}


				//				display dialogues about progress

				string[] tempQuestInProgressDialog = QuestManager.QuestManagerInstance.GetQuestDialog(_questID).DialogLines;

				// Empty progress lines leave the NPC's own lines; empty thank-you lines keep these.
				dialogueLines = _dialogueLines;
				if (tempQuestInProgressDialog.Length > 0)
				{
					dialogueLines = tempQuestInProgressDialog;
				}


			}

			//			quest completed 
			if (QuestManager.QuestManagerInstance.IsQuestCompleted(_questID))
			{
				string[] tempQuestCompletedDialog = QuestManager.QuestManagerInstance.GetQuestThankUDialog(_questID).DialogLines;

				if (tempQuestCompletedDialog.Length > 0)
				{
					dialogueLines = tempQuestCompletedDialog;
				}

			}



		}
		else
		{
			dialogueLines = _dialogueLines;
		}

		if (_audioClip)
		{
			audio.clip = _audioClip;
			audio.Play();
		}
		nameText.text = _name;
		dialoguePanel.gameObject.SetActive(true);
		// Shows the current index, which is 0 on first use and after CloseDialogue. An empty line
		// array throws here.
		dialogueText.text = dialogueLines[currentDialogueState];
		interObj = interScr;
		this.questID = _questID;
		if (shopAvailable)
		{
			buttonsPanel.SetActive(true);
			// With shopAvailable true, interScr must not be null.
			GetComponent<ShopManager>().shopListItems = interScr.shopListItems;
		}
		else
		{
			buttonsPanel.SetActive(false);
		}

	}

	public void NextDialogue()
	{

		if (currentDialogueState < dialogueLines.Length - 1)
		{
			//dialoge animation
			if (interObj && questID > -1)
			{
				interObj.gameObject.GetComponent<Animator>().SetTrigger(QuestManager.QuestManagerInstance.GetQuestDialog(questID).dialogAnimation);
			}

			currentDialogueState++;

			dialogueText.text = dialogueLines[currentDialogueState];

			// On reaching the last line of an unstarted quest, the choice buttons appear and the
			// index steps back by one. Each further NextDialogue then shows the last line again
			// instead of closing, so the conversation ends through ActivateQuest or RejectQuest.
			// With 5 lines, reaching index 4 sets it back to 3.
			if (currentDialogueState == dialogueLines.Length - 1)
			{
				if (!QuestManager.QuestManagerInstance.IsQuestCompleted(questID) && !QuestManager.QuestManagerInstance.isQuestActive(questID) && questID > -1)
				{
					audio.Play();
					questButtonsPanel.SetActive(true);
					Debug.Log("FGFGFGFG");
					currentDialogueState--;
				}
				else { questButtonsPanel.SetActive(false); }
			}

		}

		else
		{

			// The reward spawns 1 unit above the player. The NPC's first npcQuestsID entry is then
			// dropped if it is not negative, which needs that list to be non-empty.
			if (QuestManager.QuestManagerInstance.IsQuestCompleted(questID) && interObj)
			{
				if (QuestManager.QuestManagerInstance.IsQuestCompleted(questID))
				{
					interObj.gameObject.GetComponent<Animator>().SetTrigger(QuestManager.QuestManagerInstance.GetQuestThankUDialog(questID).dialogAnimation);
					QuestManager.QuestManagerInstance.SpawnQuestReward(questID, player.transform.position + new Vector3(0, 1f, 0));
					Interaction_Scr currInter = interObj.gameObject.GetComponent<Interaction_Scr>();
					if (currInter)
					{
						if (currInter.npcQuestsID[0] > -1)
						{
							currInter.npcQuestsID.RemoveAt(0);
						}
					}
				}
			}


			currentDialogueState = 0;
			CloseDialogue();
		}
	}

	public void CloseDialogue()
	{

		// Every way out (distance, the end of the lines, the quest buttons) passes through here.
		// It clears the index, the panels, the shop window and the quest ID, and tells the
		// interacted object to stop before dropping the reference.
		currentDialogueState = 0;
		dialoguePanel.SetActive(false);
		questButtonsPanel.SetActive(false);
		GetComponent<ShopManager>().CloseWindow();
		questID = -1;
		if (interObj)
		{
			interObj.StopInteraction();
		}
		interObj = null;
	}

	//QUEST
	public void ActivateQuest()
	{
		// Reads the questID stored during setup, so it has to run before CloseDialogue resets that
		// ID to -1.
		QuestManager.QuestManagerInstance.ActivateQuest(questID);
		questButtonsPanel.SetActive(false);
		CloseDialogue();
	}

	public void RejectQuest()
	{
		questButtonsPanel.SetActive(false);
		CloseDialogue();
	}
}
