/*
 * Keeps the set of wait types that are currently locked: LockWait adds a type, ReleaseWait takes
 * it out, and IsLocking tells whether it is in. Because it is a set and not a count, locking a
 * type twice and releasing it once leaves it free.
 */
using System.Collections.Generic;
using UnityEngine;

// The requests that wait for the server's answer: a page locks a type when it sends, the answer releases it,
// and a second tap while locked is not sent again.
public class ServerWait : MonoBehaviour
{
    /// <summary>
    /// The values serve only as keys of the set, so their order and numbers mean nothing to this
    /// class.
    /// </summary>
    public enum WaitType
    {
        WAITTYPE_AcceptFoster,
        WAITTYPE_AcceptPetFoster,
        WAITTYPE_AdventureCoolDown,
        WAITTYPE_AdventureMap,
        WAITTYPE_AdventurePoint,
        WAITTYPE_AdventureUpgrade,
        WAITTYPE_ArmyApply,
        WAITTYPE_ArmyCake,
        WAITTYPE_ArmyDonation,
        WAITTYPE_ArmyJoin,
        WAITTYPE_ArmyMember,
        WAITTYPE_ArmyReward,
        WAITTYPE_AutoBattleSpeedUp,
        WAITTYPE_BossInspire,
        WAITTYPE_BossRevive,
        WAITTYPE_BuySkill,
        WAITTYPE_BuyStone,
        WAITTYPE_ChangeScene,
        WAITTYPE_ClearEquipCoolDown,
        WAITTYPE_ClearTalent,
        WAITTYPE_CostumeAddHp,
        WAITTYPE_CostumeChoice,
        WAITTYPE_CreateChar,
        WAITTYPE_DuelCoolDown,
        WAITTYPE_DuelDown,
        WAITTYPE_DuelRefresh,
        WAITTYPE_DuelUp,
        WAITTYPE_ENHANCE_EQUIP,
        WAITTYPE_EnhanceSkill,
        WAITTYPE_ExtendBag,
        WAITTYPE_Foster,
        WAITTYPE_GodBattleGuess,
        WAITTYPE_GodBattleRegister,
        WAITTYPE_GuardCoolDown,
        WAITTYPE_GuardHuSong,
        WAITTYPE_GuardLockItem,
        WAITTYPE_GuardRefreshItem,
        WAITTYPE_GuardRefreshPerson,
        WAITTYPE_HirePet,
        WAITTYPE_InspireArmyBattle,
        WAITTYPE_LearnTalent,
        WAITTYPE_PetFoster,
        WAITTYPE_PetSkill,
        WAITTYPE_PveBattle,
        WAITTYPE_PveRoom,
        WAITTYPE_PvpBattle,
        WAITTYPE_PvpCoolDown,
        WAITTYPE_ReturnTown,
        WAITTYPE_SecretBuy,
        WAITTYPE_SecretRefresh,
        WAITTYPE_SetPet,
        WAITTYPE_Shop,
        WAITTYPE_ShowEquipDetail,
        WAITTYPE_Sign,
        WAITTYPE_StarAddExp,
        WAITTYPE_StarCoolDown,
        WAITTYPE_StarFoster,
        WAITTYPE_StarRefresh,
        WAITTYPE_StoneBag,
        WAITTYPE_StoneHole,
        WAITTYPE_SwapItem,
        WAITTYPE_TowerBattle,
        WAITTYPE_UseBag,
        WAITTYPE_UseDaily,
        WAITTYPE_UseDrug,
        WAITTYPE_UseLadar,
        WAITTYPE_Wash,
        WAITTYPE_extendStoneBag,
    }

    /// <summary>
    /// One set for the whole game, as PreStart adds a single ServerWait to Globals.
    /// </summary>
    private HashSet<WaitType> m_locks = new HashSet<WaitType>();

    public void LockWait(WaitType type)
    {
        // Adding a type already locked changes nothing.
        m_locks.Add(type);
    }

    public void ReleaseWait(WaitType type)
    {
        // Removing a type that is not locked changes nothing; nothing here ever clears a lock by
        // itself, so a type stays locked until this is called.
        m_locks.Remove(type);
    }

    public bool IsLocking(WaitType type)
    {
        return m_locks.Contains(type);
    }
}
