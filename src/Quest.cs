/*
 * Serializable quest data: an ID, texts, offer and thank-you dialogs, a reward prefab and two
 * lists of outstanding targets. Each verify method removes the first target that matches an ID and
 * reports whether it did, so one call crosses off at most one target. The quest counts as
 * completed once both lists are empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Quest
{
	public int questID;

	public string questTitle = "Default Title";
	public string questDescription = "Default Description";

	//dialogs
	public Dialog questDialog;
	public Dialog questThankYouDialog;

	//reward
	public GameObject questRewardPrefab;

	//for deaths and inventroy
	public List<Scr_Item> itemsToCollect = new List<Scr_Item>();
	public List<Scr_CharacterStats> enemiesToKill = new List<Scr_CharacterStats>();

	public Quest()
	{
	}

	public Quest(int questID, string questTitle, string questDescription)
	{
		this.questID = questID;
		this.questTitle = questTitle;
		this.questDescription = questDescription;
	}

	public Quest(int questID)
	{
		this.questID = questID;
	}

	public bool CheckIfQuestCompleted()
	{
		bool _checker = false;

		// A quest built with both lists empty counts as completed from the start.
		if (itemsToCollect.Count == 0 && enemiesToKill.Count == 0)
		{
			_checker = true;
		}

		return _checker;
	}

	public bool VeryfyItem(int itemID)
	{
		bool _checker = false;
		// If an ID appears twice, for example two entries for item 7, one call removes only one of
		// them and a second call is needed for the other.
		for (int j = 0; j < itemsToCollect.Count; j++)
		{
			if (itemsToCollect[j].itemID == itemID)
			{
				Debug.Log("ItemID to veryfy: " + itemID);
				itemsToCollect.Remove(itemsToCollect[j]);
				_checker = true;
				break;
			}
		}
		return _checker;
	}

	public bool VerifyEnemy(int enemyID)
	{
		bool _checker = false;


		for (int j = 0; j < enemiesToKill.Count; j++)
		{
			if (enemiesToKill[j].characterID == enemyID)
			{

				Debug.Log("EnemyId to veryfy: " + enemyID);
				enemiesToKill.Remove(enemiesToKill[j]);
				_checker = true;
				break;
			}
		}

		return _checker;
	}
}
