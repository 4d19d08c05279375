/*
 * Tracks quests through three lists, from the full pool (questList) to activeQuestList and then
 * completedQuestList, and drives the quest panel UI. ActivateQuest adds a title button and moves a
 * quest into the active list. The verify methods report collected items or defeated enemies to the
 * matching active quest and then call UpdateQuestProgress. That method moves finished quests to
 * the completed list, removes their buttons and refreshes the description. The description text
 * and the aim icons are always rebuilt from the lists through UpdateQuestDescription and
 * UpdateQuestAimItems.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour {

    /// <summary>
    /// Single shared instance, set in Awake.
    /// </summary>
    public static QuestManager QuestManagerInstance;

    public List<Quest> questList = new List<Quest>();
    public List<Quest> activeQuestList = new List<Quest>();
    public List<Quest> completedQuestList = new List<Quest>();

    //UI
    public Button questButton;
    private Animator animCtrl;
    private GameObject Panel;
    private GameObject questListUI;
    private GameObject aimsObjectsPanel;
    private Text questDescriptionText;
    private Image[] questAimImg;
    public GameObject questAimsUIPrefab;

    public List<int> testList;
    //INITIALIZATION
    private void Awake() {

        // A second manager destroys its whole GameObject, so the first one stays the only
        // instance.
        if (QuestManagerInstance != null && QuestManagerInstance != this) {
            Destroy(this.gameObject);
        }
        else {
            QuestManagerInstance = this;
        }
    }

    private void Start() {
        // Start depends on the child names below, so renaming them in the hierarchy breaks the
        // lookups.
        Panel = transform.Find("QuestPanel").gameObject;
        animCtrl = Panel.GetComponent<Animator>();
        questListUI = Panel.transform.Find("QuestList").GetChild(0).gameObject;
        // The description Text is the second child of QuestDescription.
        questDescriptionText = Panel.transform.Find("QuestDescription").GetChild(1).GetComponent<Text>();
        aimsObjectsPanel = Panel.transform.Find("QuestAimPanel").gameObject;
        // Every child of QuestAimPanel becomes one aim icon slot, so the child count caps how many
        // aims can be shown.
        questAimImg = new Image[aimsObjectsPanel.transform.childCount];
        for (int i = 0; i < questAimImg.Length; i++) {
            questAimImg[i] = aimsObjectsPanel.transform.GetChild(i).GetComponent<Image>();
        }
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.J)) {
            // J toggles the quest panel through the animator's ShowHide trigger.
            animCtrl.SetTrigger("ShowHide");
        }
        if (Input.GetKeyDown(KeyCode.O) && activeQuestList.Count > 0) {
            SpawnQuestAimsObjectUIs(activeQuestList[0].questID,0);
        }

    }

    //***BUTTON AND UI FUNCTIONS*** 
    private void SpawnQuestUIButton(int questID, string questTitle, string questDescription) {
        Button tempButton = Instantiate(questButton);

        tempButton.transform.SetParent(questListUI.transform);
        tempButton.transform.GetChild(0).GetComponent<Text>().text = questTitle;
        // The lambda captures questID, so each button shows the description of its own quest.
        tempButton.onClick.AddListener(() => {
            UpdateQuestDescription(questID);
        }
        );
        // The scale is reset to 1 because re-parenting under UI can change it.
        tempButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        UpdateQuestDescription(questID);
    }

    private void SpawnQuestAimsObjectUIs(int questID, int quantity) {
    }

    private void RemoveQuestUIButton(int questID) {
        // Buttons carry no ID, so the button is found by matching its label to the quest title
        // held in activeQuestList. Only the first matching button is destroyed.
        Debug.Log("Removing Quest UI BUtton quest ID: " + questID);
        for (int i = 0; i < questListUI.transform.childCount; i++) {
            for (int j = 0; j < activeQuestList.Count; j++) {
                if (activeQuestList[j].questID == questID) {
                    if (questListUI.transform.GetChild(i).GetChild(0).GetComponent<Text>().text == activeQuestList[j].questTitle) {
                        Destroy(questListUI.transform.GetChild(i).gameObject);
                        return;
                    }
                }

            }
        }
    }

    //Funkcja na wpisanie opisu za pomoca przekazanego ID ze wcisnietego guzika (wbudowana w guzik przysisk)
    public void UpdateQuestDescription(int questID) {
        // Any negative ID clears the text. There is no break, so if IDs repeat, the last matching
        // quest wins.
        if (questID > -1) {
            for (int i = 0; i < questList.Count; i++) {
                if (questList[i].questID == questID) {
                    UpdateQuestAimItems(questID);
                    questDescriptionText.text = questList[i].questDescription;
                }
            }
        }

        else {
            questDescriptionText.text = string.Empty;
        }
    }

    //Funkcja dodaje Quest z puli Quest'ow od Quest Managera i aktywuje misje, ściwe wprowadzenie questu na Ui w (SpawnQuestUI funkcja)
    public void ActivateQuest(int QuestID) {
        // QuestID is used as an index into questList, so it must be below questList.Count.
        if (QuestID > -1) {
            Debug.Log("Activate quest ID: " + QuestID);
            // The button is spawned before the quest joins activeQuestList, so the aim refresh
            // inside it hides every icon.
            SpawnQuestUIButton(questList[QuestID].questID, questList[QuestID].questTitle, questList[QuestID].questDescription);
            activeQuestList.Add(questList[QuestID]);
            // The icons are shown again here, now that the quest is active.
            UpdateQuestAimItems(QuestID);
        }
        else {
            Debug.Log("No valid ID to activate daug");
        }
    }

    //Sprawdzanie czy quest jest aktywny
    public bool isQuestActive(int QuestID) {
        bool isActive = false;
        if (QuestID > -1) {
            foreach (Quest q in activeQuestList) {
                if (q.questID == QuestID) {
                    isActive = true;
                    break;
                }
            }
        }
        else {
            Debug.Log("No valid ID to check if active daug");
        }
        return isActive;
    }

    //Zwroc dialog questa po ID
    public Dialog GetQuestDialog(int questID) {
        for (int i = 0; i < questList.Count; i++) {
            if (questList[i].questID == questID) {
                return questList[i].questDialog;
            }
        }
        Debug.Log("The is no quest dialog assigned for this quest");
        return null;
    }

    public Dialog GetQuestThankUDialog(int questID) {
        for (int i = 0; i < questList.Count; i++) {
            if (questList[i].questID == questID) {
                return questList[i].questThankYouDialog;
            }
        }
        Debug.Log("The is no thank u quest dialog assigned for this quest");
        return null;
    }
    ///////////////////////////////////////////////////////////////////////////////////
    //Weryfikacja postepu misji questa
    private void UpdateQuestProgress() {
        // The button must be removed before the quest leaves activeQuestList, because
        // RemoveQuestUIButton looks the title up there. i-- keeps the next quest from being
        // skipped after the removal shifts the list.
        for (int i = 0; i < activeQuestList.Count; i++) {
            if (activeQuestList[i].CheckIfQuestCompleted()) {
                Debug.Log(activeQuestList[i].questTitle + " quest Completed");
                completedQuestList.Add(activeQuestList[i]);
                RemoveQuestUIButton(activeQuestList[i].questID);
                activeQuestList.Remove(activeQuestList[i]);
                i--;
            }

        }
        if (activeQuestList.Count > 0) {
            // Shows the most recently activated quest that is still active, or clears the text
            // when none remain.
            UpdateQuestDescription(activeQuestList[activeQuestList.Count - 1].questID);
        }
        else { UpdateQuestDescription(-1); }
    }
    //Weryfikuje czy cel z qoestu jest spelniony
    public List<int> VeryfyQuestItems(int questID, List<int> itemIDsToCheck) {
        // Returns only the IDs the quest's VeryfyItem accepted. The list is empty if the quest is
        // not active.
        List<int> itemswhitchQuestHasVerified = new List<int>();
        for (int i = 0; i < activeQuestList.Count; i++) {
            if (activeQuestList[i].questID == questID) {
                foreach (int q in itemIDsToCheck) {

                    if (activeQuestList[i].VeryfyItem(q)) {
                        itemswhitchQuestHasVerified.Add(q);
                        Debug.Log("Object ID: " + q + "Verified successfuly.");
                    }
                }
            }
        }
        UpdateQuestProgress();
        return itemswhitchQuestHasVerified;
    }

    public void VeryfyQuestEnemies(int questID, List<int> enemyIDsToCheck) {
        for (int i = 0; i < activeQuestList.Count; i++) {
            if (activeQuestList[i].questID == questID) {
                foreach (int q in enemyIDsToCheck) {
                    if (activeQuestList[i].VerifyEnemy(q)) {
                        Debug.Log("Enemy ID: " + q + "Verified successfuly.");
                    }

                }

            }
        }
        UpdateQuestProgress();


    }

    public bool IsQuestCompleted(int _ID) {
        for (int i = 0; i < completedQuestList.Count; i++) {
            if (completedQuestList[i].questID == _ID) {
                // Side effect: refreshes the aim icons, which hides all of them unless the quest
                // is also still active.
                UpdateQuestAimItems(_ID);
                return true;
            }
        }
        return false;
    }

    //aktualizuje cele wybranego questa UI
    private void UpdateQuestAimItems(int _ID) {
        // All slots are hidden first, then one slot is filled per item to collect. A quest needs
        // no more items than there are slots.
        for (int i = 0; i < questAimImg.Length; i++) {
            questAimImg[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < activeQuestList.Count; i++) {
            if (activeQuestList[i].questID == _ID) {
                for (int j = 0; j < activeQuestList[i].itemsToCollect.Count; j++) {
                    questAimImg[j].gameObject.SetActive(true);
                    questAimImg[j].sprite = activeQuestList[i].itemsToCollect[j].icon;
                }
            }
        }
    }

    //sprawdza nagrode questa i spawnuje ja obok gracza
    public void SpawnQuestReward(int questID, Vector3 position) {
        GameObject rewardToSpawn = null;

        // Takes the prefab of the last quest with this ID. With no match or no prefab, nothing
        // spawns.
        for (int i = 0; i < questList.Count; i++) {
            if (questList[i].questID == questID) {
                rewardToSpawn = questList[i].questRewardPrefab;
            }
        }

        if (rewardToSpawn) {
            Instantiate(rewardToSpawn, position, Quaternion.identity);
        }
    }
}
