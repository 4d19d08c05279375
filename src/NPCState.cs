namespace AI_NPC
{
    /// <summary>
    /// States of the CharacterAI state machine.
    /// </summary>
    public enum NPCState
    {
        ATTACKED,
        ATTACKING,
        PATROLING,
        LOSTTARGET,
        RELAXING,
        WORKING,
        TALKINGWITHPLAYER,
        FOLLOWER
    }
}
