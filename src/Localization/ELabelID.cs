/*
 * IDs of every localizable text label, grouped by game area, mostly as a name followed by its
 * _Description entry. All values but the first are implicit, so inserting a member shifts every
 * later value.
 */
using UnityEngine;

namespace DalreDex.Localization {

    public enum ELabelID {

        /// <summary>
        /// Pinned to 0, so an unset ELabelID reads as Label_Invalid.
        /// </summary>
        Label_Invalid = 0,
        
        //  Generic Menu Related
        Generic_Back,
        /// <summary>
        /// Generic_Back is 1 and Generic_Continue 2, so Generic_Back_Description at 3 does not
        /// follow its label directly as later pairs do.
        /// </summary>
        Generic_Continue,
        Generic_Back_Description,

        // MENU
        Menu_NewGame,
        Menu_ReturnToGame,
        Menu_LoadGame,
        Menu_SaveGame,
        Menu_QuitToMainMenu,
        Menu_QuitGame,
    
        // BATTLE VICTORY Wrap-up
        Battle_Victory_Message,
        Battle_Victory_XP_Reward_Message,
        Battle_Victory_PartyMember_LevelUp,

        // BATTLE LOSS Message
        Battle_Loss_Message,

        // BATTLE SYSTEM DATA
        BattleSystem_AttackMove,
        /// <summary>
        /// Order labels follow EOrderHandlerType's order in name and description pairs, so order n
        /// starts at BattleSystem_AttackMove + 2n, e.g. CastAbility (2) at +4.
        /// </summary>
        BattleSystem_AttackMove_Description,

        BattleSystem_DefendMove,
        BattleSystem_DefendMove_Description,

        BattleSystem_CastAbility,
        BattleSystem_CastAbility_Description,

        BattleSystem_Idle,
        BattleSystem_Idle_Description,

        /// <summary>
        /// A heading label followed by five speed steps from slowest to fastest.
        /// </summary>
        BattleSystem_Speed_GameSpeed,
        BattleSystem_Speed_Slower,
        BattleSystem_Speed_Slow,
        BattleSystem_Speed_Normal,
        BattleSystem_Speed_Fast,
        BattleSystem_Speed_Faster,
            
        // BATTLE ABILITIES
        BattleAbility_Bonesplitter,
        /// <summary>
        /// Ability pairs follow EBattleAbilityID's order, so ability n has its name at
        /// BattleAbility_Bonesplitter + 2n, e.g. Fireball (2) at +4 and its description at +5.
        /// </summary>
        BattleAbility_Bonesplitter_Description,

        BattleAbility_Earthquake,
        BattleAbility_Earthquake_Description,

        BattleAbility_Fireball,
        BattleAbility_Fireball_Description,

        BattleAbility_Fracture,
        BattleAbility_Fracture_Description,

        BattleAbility_Hail,
        BattleAbility_Hail_Description,

        BattleAbility_Icicle,
        BattleAbility_Icicle_Description,

        BattleAbility_PoisonVines,
        BattleAbility_PoisonVines_Description,

        BattleAbility_RainOfRegeneration,
        BattleAbility_RainOfRegeneration_Description,

        BattleAbility_RegeneratingDrop,
        BattleAbility_RegeneratingDrop_Description,

        BattleAbility_SpitVenom,
        BattleAbility_SpitVenom_Description,

        // BATTLE UNITS
        BattleUnit_Bat,
        BattleUnit_CaveCrab,
        BattleUnit_Scorpion,
        BattleUnit_Scarpea,

        // FACTION INFOS
        Faction_AI0,
        /// <summary>
        /// Faction labels run in EFactionID's order: AIFaction0, Enemy, Player.
        /// </summary>
        Faction_Enemy,
        Faction_Player,

        // PARTY MEMBER
        PartyMember_Menu_List,
        /// <summary>
        /// Member names follow EPartyMemberID's order, so member n is PartyMember_Alex + n.
        /// </summary>
        PartyMember_Alex,
        PartyMember_Second,
        PartyMember_Third,

        // -- UTILITY ABILITIES --
        UtilityAbility_Menu_List,   // Yours truly, the DungeonMenu UtilityAbilityList name
        UtilityAbility_Shortcut_Text,

        // Regular
        UtilityAbility_Frost,
        /// <summary>
        /// Unlike EUtilityAbilityID, RegeneratingDrop comes before RainOfRegeneration here and
        /// there is no Dev or Wish entry, so the two enums' values do not line up by offset.
        /// </summary>
        UtilityAbility_Frost_Description,

        UtilityAbility_Melt,
        UtilityAbility_Melt_Description,

        UtilityAbility_Move,
        UtilityAbility_Move_Description,

        UtilityAbility_RegeneratingDrop,
        UtilityAbility_RegeneratingDrop_Description,

        UtilityAbility_RainOfRegeneration,
        UtilityAbility_RainOfRegeneration_Description,

        UtilityAbility_Revive,
        UtilityAbility_Revive_Description,

        // STATISTICS
        Statistics,

        /// <summary>
        /// Stat labels run Health, Mana, Attack, Defense, Agility with no movement entries, so they
        /// do not align by offset with StatisticID.
        /// </summary>
        Statistic_CurrentMaxSeparator,
        Statistic_Level,
        Statistic_XP,
        Statistic_Health,
        Statistic_Mana,
        Statistic_Attack,
        Statistic_Defense,
        Statistic_Agility,
    }
}
