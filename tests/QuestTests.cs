/*
 * Runs dialogue, quest offers, quest completion and kill credit through Game.Run, and also calls
 * Quest and QuestManager methods directly. xUnit makes a new instance for each test, so the
 * constructor starts a fresh game every time. Dispose, called after each test, fails it if
 * Host.Errors gained any entry. Near places the player a set distance along -z from a named
 * object. Shown reports a text's string, or null when its object is inactive in the hierarchy,
 * which is how the tests tell a hidden panel from a shown one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI_NPC;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// Dialogue, the quest offer, its completion, the kill credit; the rules of Quest's checks and
// QuestManager's lists.
public class QuestTests : IDisposable
{
    /// <summary>
    /// The trader's offer line. It appears partway through the offer, and again when the herb is
    /// handed in while the kill is still missing.
    /// </summary>
    const string Ask = "Could you bring me the healing herb from the road?";
    const string About = "Bring the trader the healing herb and defeat a skeleton.";
    readonly GameObject player;
    readonly QuestManager quests;

    public QuestTests()
    {
        // Errors are cleared before Play, so Dispose sees only what this test raised.
        Host.Errors.Clear();
        Game.Play();
        player = GameObject.Find("Player");
        quests = QuestManager.QuestManagerInstance;
    }

    /// <summary>
    /// Runs after each test, so any error logged during a test fails that test.
    /// </summary>
    public void Dispose()
    {
        Assert.Empty(Host.Errors);
    }

    // Shortens a walk: the player stands dz south of the named object, facing it.
    void Near(string name, float dz = 0.6f)
    {
        // Only z is offset. The position, including y, is otherwise the object's own, and the
        // player's rotation is left as it is.
        player.transform.position = GameObject.Find(name).transform.position - new Vector3(0, 0, dz);
    }

    // The text of a shown Text, null when it is hidden.
    static string Shown(string name)
    {
        GameObject go = Host.FindAny(name);
        // Host.FindAny also finds inactive objects. An active object without a Text returns its
        // name, so buttons such as Accept can be checked for visibility with the same helper.
        return go.activeInHierarchy ? go.GetComponent<Text>()?.text ?? name : null;
    }

    /// <summary>
    /// F shows the Smith's first line, puts the worker in TALKINGWITHPLAYER and stops its
    /// NavMeshAgent. Two Next clicks run out the lines, the text hides, and the worker returns to
    /// RELAXING with its agent moving.
    /// </summary>
    [Fact]
    public void FOpensTheTalkNextStepsThroughItAndTheNpcWaits()
    {
        Scr_AI_NPC worker = GameObject.Find("Worker").GetComponent<Scr_AI_NPC>();
        NavMeshAgent agent = worker.GetComponent<NavMeshAgent>();
        Near("Worker");
        Game.Run("press F");
        Assert.Equal("Smith", Shown("NameText"));
        Assert.Equal("Busy day at the forge.", Shown("DialogueText"));
        Assert.Equal(NPCState.TALKINGWITHPLAYER, worker.characterState);
        Assert.True(agent.isStopped);
        Game.Run("click Next");
        Assert.Equal("Come back later.", Shown("DialogueText"));
        Game.Run("click Next");
        Assert.Null(Shown("DialogueText"));
        Assert.Equal(NPCState.RELAXING, worker.characterState);
        Assert.False(agent.isStopped);

        // Over 3 away the talk ends; an attacking NPC ignores F.
        Game.Run("wait 1\npress F");
        Assert.NotNull(Shown("DialogueText"));
        // Three seconds of S take the player beyond 3 of the worker, which closes the talk and
        // frees the agent.
        Game.Run("hold S 3");
        Assert.Null(Shown("DialogueText"));
        Assert.False(agent.isStopped);
        Near("Worker");
        // After the hit the worker is ATTACKING, and the F pressed 0.1 s later leaves the dialogue
        // hidden.
        Game.Run("press Tab\nmouse 0\nwait 0.1\npress F");
        Assert.Equal(NPCState.ATTACKING, worker.characterState);
        Assert.Null(Shown("DialogueText"));
    }

    [Fact]
    public void TheOfferFollowsTheLinesAndAcceptActivatesTheQuest()
    {
        Near("Trader");
        // Accept stays hidden while the offer line itself is shown. It appears only with the later
        // lines, where Reject closes the talk and activates nothing.
        Game.Run("press F\nclick Next\nclick Next");
        Assert.Equal(Ask, Shown("DialogueText"));
        Assert.Null(Shown("Accept"));
        Game.Run("click Next\nclick Next");
        Assert.Equal("A skeleton roams in the north-east, too. Defeat it!", Shown("DialogueText"));
        Assert.NotNull(Shown("Accept") + Shown("Reject"));
        Game.Run("click Reject");
        Assert.Null(Shown("DialogueText"));
        Assert.Empty(quests.activeQuestList);

        // Walking away on the offer closes the talk and its buttons.
        Game.Run("wait 1\npress F\nclick Next\nclick Next\nclick Next\nhold S 3");
        // The ?? gives null only when both the text and Accept are hidden.
        Assert.Null(Shown("DialogueText") ?? Shown("Accept"));
        Near("Trader");
        Game.Run("wait 1\npress F");
        // A fresh F starts the talk over with Accept hidden.
        Assert.Null(Shown("Accept"));

        Game.Run("click Next\nclick Next\nclick Next\nclick Accept");
        Assert.Null(Shown("DialogueText"));
        // Assert.Single returns the one active quest, whose questID must be 0.
        Assert.Equal(0, Assert.Single(quests.activeQuestList).questID);
        // Accepting adds a single button under Content titled with the quest's name. It also fills
        // the description and shows Aim1 with the herb icon, while Aim2 stays hidden.
        Transform list = Host.FindAny("Content").transform;
        Assert.Equal(1, list.childCount);
        Assert.Equal("Herbs for the Trader", list.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal(About, Shown("DescriptionText"));
        Assert.Equal("HerbIcon", Host.FindAny("Aim1").GetComponent<Image>().sprite.name);
        Assert.NotNull(Shown("Aim1"));
        Assert.Null(Shown("Aim2"));

        // The description is blanked first, so the next assertion proves that clicking the quest
        // button refills it. J puts the QuestPanel animator in ShowHide.
        Host.FindAny("DescriptionText").GetComponent<Text>().text = string.Empty;
        Game.Run("click QuestButton(Clone)\npress J");
        Assert.Equal(About, Shown("DescriptionText"));
        Assert.Equal("ShowHide", Host.FindAny("QuestPanel").GetComponent<Animator>().state);
    }

    [Fact]
    public void TheItemsAndKillsCompleteTheQuestAndTheRewardAppears()
    {
        Scr_Inventory bag = player.GetComponent<Scr_Inventory>();
        Near("Trader");
        Game.Run("press F\nclick Next\nclick Next\nclick Next\nclick Accept");
        Near("Herb");
        Game.Run("wait 1\npress F");
        Assert.Equal("Herb", Assert.Single(bag.InventoryItems).name);

        // The herb is taken, but the quest waits for the skeleton.
        Near("Trader");
        Game.Run("wait 1\npress F");
        // Talking to the trader takes the herb out of the inventory, but the quest stays active.
        Assert.Empty(bag.InventoryItems);
        Assert.Single(quests.activeQuestList);
        Assert.Equal(Ask, Shown("DialogueText"));

        // The skeleton's kill as credited.
        player.GetComponent<Scr_LittleKnightStats>().charactersKilled.Add(1000);
        Game.Run("click Next\nclick Next\nwait 1\npress F");
        // Completion happens on the next talk: the quest moves from activeQuestList to
        // completedQuestList, and its Content button is removed.
        Assert.Empty(quests.activeQuestList);
        Assert.Equal(0, Assert.Single(quests.completedQuestList).questID);
        Assert.Equal(0, Host.FindAny("Content").transform.childCount);
        Assert.Equal("Thank you, knight!", Shown("DialogueText"));
        Game.Run("click Next");
        // The reward does not come with the thanks line but one Next later, one unit above the
        // player.
        Assert.Null(GameObject.Find("Potion(Clone)"));
        Game.Run("click Next");
        Assert.Equal(player.transform.position + Vector3.up, GameObject.Find("Potion(Clone)").transform.position);
        Assert.Empty(GameObject.Find("Trader").GetComponent<Interaction_Scr>().npcQuestsID);
        Assert.Null(Shown("DialogueText"));
    }

    [Fact]
    public void AKillByThePlayerIsCredited()
    {
        List<int> killed = player.GetComponent<Scr_LittleKnightStats>().charactersKilled;
        Near("Sword");
        Game.Run("press F\npress Tab");
        Near("Worker", 0.7f);
        // Enumerable.Repeat builds four swings 0.6 s apart. Together they leave the worker alive
        // and charactersKilled empty.
        Game.Run(string.Concat(Enumerable.Repeat("mouse 0\nwait 0.6\n", 4)));
        Assert.Empty(killed);
        Game.Run("mouse 0");
        Assert.Equal(0, GameObject.Find("Worker").GetComponent<Scr_NPCStats>().currentHealth);
        // The fifth hit brings the worker to 0 and adds its id, 2, exactly once.
        Assert.Equal(new[] { 2 }, killed);
    }

    // One listed item or enemy is taken per matching call; complete when both lists are empty.
    [Fact]
    public void QuestChecksTakeOneMatchPerCallAndCompleteWhenBothListsAreEmpty()
    {
        // questList[0] starts with one item, 9, and one enemy, 1000, as the checks below show.
        // Adding a copy of the item makes two 9s.
        Quest quest = quests.questList[0];
        quest.itemsToCollect.Add(quest.itemsToCollect[0]);
        // With ||, VerifyEnemy(2) runs only when VeryfyItem(5) returned false, so the assertion
        // needs both calls to fail.
        Assert.False(quest.VeryfyItem(5) || quest.VerifyEnemy(2));
        Assert.True(quest.VeryfyItem(9));
        Assert.Single(quest.itemsToCollect);
        Assert.True(quest.VeryfyItem(9));
        // The third call finds no 9 left.
        Assert.False(quest.VeryfyItem(9));
        Assert.False(quest.CheckIfQuestCompleted());
        Assert.True(quest.VerifyEnemy(1000));
        Assert.True(quest.CheckIfQuestCompleted());
        // A fresh new Quest(1) reports complete at once.
        Assert.True(new Quest(1).CheckIfQuestCompleted());
    }

    // Only an active quest takes items, and only its own; a completed one moves to completedQuestList and
    // loses its button and description.
    [Fact]
    public void QuestManagerMovesAQuestFromActiveToCompletedByItsChecks()
    {
        // Before ActivateQuest, nothing is taken and an empty list comes back.
        Assert.Empty(quests.VeryfyQuestItems(0, new List<int> { 9 }));
        Assert.False(quests.isQuestActive(0));
        quests.ActivateQuest(0);
        Assert.True(quests.isQuestActive(0));
        // Given 5, 9, 9, the active quest takes a single 9 and returns [9]. 5 is not its item, and
        // the second 9 finds the list already empty.
        Assert.Equal(new List<int> { 9 }, quests.VeryfyQuestItems(0, new List<int> { 5, 9, 9 }));
        quests.VeryfyQuestEnemies(0, new List<int> { 2 });
        Assert.True(quests.isQuestActive(0));
        // A list without 1000 leaves the quest active, and adding 1000 completes it.
        quests.VeryfyQuestEnemies(0, new List<int> { 2, 1000 });
        Assert.False(quests.isQuestActive(0));
        Assert.True(quests.IsQuestCompleted(0));
        // The description clears at once, but the Content button is gone only after 0.1 s of game
        // time.
        Assert.Equal(string.Empty, Shown("DescriptionText"));
        Game.Run("wait 0.1");
        Assert.Equal(0, Host.FindAny("Content").transform.childCount);
    }
}
