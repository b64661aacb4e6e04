// Stand-in of the game host: the answers the host's requests give the UI (statuses, sub-statuses, payloads).
using System;
using System.Collections.Generic;

namespace Game
{
    public class UserInterfaceRequestResponse
    {
        public enum RequestStatus { OK, Timeout, ERROR, CONNECTIVITY, Busy, ALREADY_DONE, RequestPending, INVALID }
        public UserInterfaceRequestResponse() { }
        public UserInterfaceRequestResponse(RequestStatus status, string errorMessage = null) { Status = status; ErrorMessage = errorMessage; }
        public RequestStatus Status { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class BuyItemUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public ShopItem.BuyResult Result { get; set; }
        public string ShopId { get; set; }
        public bool IsIAP { get; set; }
    }

    public class AwakeningUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public AwakeningStatus SubStatus { get; set; }
        public InventoryInstance NewHero { get; set; }
    }

    public class EvolutionUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public EvolutionStatus SubStatus { get; set; }
        public List<SkillInstance> Skills { get; set; } = new List<SkillInstance>();
    }

    public class PowerUpUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public PowerUpStatus SubStatus { get; set; }
        public List<SkillInstance> Skills { get; set; } = new List<SkillInstance>();
    }

    public class UnsummonRequestResponse : UserInterfaceRequestResponse
    {
        public UnsummonStatus SubStatus { get; set; }
    }

    public class SetHeroPropertiesResponse
    {
        public enum RequestStatus { OK, Timeout }
        public RequestStatus Status { get; set; }
        public SetHeroPropertiesStatus SubStatus { get; set; }
    }

    public class UserInterfaceRequestResponseUnequipGearStatus : UserInterfaceRequestResponse
    {
        public UnequipGearStatus SubStatus { get; set; }
    }

    public class GearPowerUpUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public GearPowerUpStatus SubStatus { get; set; }
        public bool PowerUpSuccessed { get; set; }
        public SubStats SubStats { get; set; }
    }

    public class OpenBlackMarketResult : UserInterfaceRequestResponse
    {
        public BlackMarketRefreshResult SubResult { get; set; }
    }

    public class BlackMarketBuyItemResponse : UserInterfaceRequestResponse
    {
        public BlackMarketOperationResult BlackMarketStatus { get; set; }
    }

    public class BlackMarketBuySlotResponse : UserInterfaceRequestResponse
    {
        public BuyBlackMarketSlotResult SubStatus { get; set; }
    }

    public class StartMissionResult : UserInterfaceRequestResponse
    {
        public StartMissionStatus SubStatus { get; set; }
    }

    public class MissionResult
    {
        public enum Status { OK, Victory, Defeat, Retreat }
        public string ErrorMessage { get; set; }
        public Status StatusCode { get; set; }
        public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
    }

    public class ClaimScenarioMissionResult : UserInterfaceRequestResponse
    {
        public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
    }

    public class ClaimInboxMessageResponse : UserInterfaceRequestResponse
    {
        public InboxMessage.ClaimResult SubStatus { get; set; }
        public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
    }

    public class ClaimAllInboxMessagesResponse : UserInterfaceRequestResponse
    {
        public InboxMessage.ClaimResult SubStatus { get; set; }
        public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
    }

    public class ResearchLevelUpResponse : UserInterfaceRequestResponse
    {
        public ResearchLevelUpResult SubStatus { get; set; }
    }

    public class SetUserDetailsResponse : UserInterfaceRequestResponse
    {
        public SetUserDetailsResultType SetUserDetailsResult { get; set; }
        public bool IsBirthdateNeeded { get; set; }
    }

    public class GetPlayerProfileResponse : UserInterfaceRequestResponse
    {
        public MatcherComponent.MatcherPlayerProfileItem PlayerProfile { get; set; }
    }

    public class GachaUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public GachaStatus SubStatus { get; set; }
        public LevelRewardData RewardData { get; set; }
        public List<LevelRewardData> RewardsData { get; set; } = new List<LevelRewardData>();
    }

    public class DownloadIconUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public string IconPath { get; set; }
    }

    public class ClanOperationRequestResponse : UserInterfaceRequestResponse
    {
        public GameClanOperationResult ClanOperationResult { get; set; }
    }

    public class ClanGiftOperationRequestResponse : UserInterfaceRequestResponse { }

    public class GameCmdResponse : UserInterfaceRequestResponse { }

    public enum GachaStatus { SUCCESS, ERROR_NOT_ENOUGH_CURRENCY, ERROR_INVENTORY_FULL, ERROR_INVALID_GACHA }
    public enum AwakeningStatus { OK, ErrorNotEnoughResources }
    public enum EvolutionStatus { OK, EVO_ATTRIBUTE_MAX_REACHED, NOT_ENOUGH_CURRENCY, NOT_ENOUGH_MATERIAL }
    public enum PowerUpStatus { OK, MAX_LEVEL_REACHED, NOT_ENOUGH_CURRENCY }
    /// <summary>IN_TEAM: the hero is in a saved team (the UI shows menu.champions_unsummon_error_IN_TEAM).</summary>
    public enum UnsummonStatus { OK, INVALID, IN_TEAM }
    public enum SetHeroPropertiesStatus { OK, ErrorIsMaterialHero }
    public enum UnequipGearStatus { OK, ErrorNotEnoughResources }
    public enum GearPowerUpStatus { OK, InsufficientMaterials }
    public enum BlackMarketRefreshResult { SUCCESS, ERROR_CONNECTION, ERROR_NOT_ENOUGH_CURRENCY, REFRESH_WATCH_AD }
    public enum BlackMarketOperationResult { SUCCESS, ERROR_BOUGHT, ERROR_EXPIRED, ERROR_INVALID_SLOT, ERROR_NOT_ENOUGH_CURRENCY }
    public enum BuyBlackMarketSlotResult { SUCCESS, ERROR_NOT_ENOUGH_CURRENCY }
    public enum StartMissionStatus { SUCCESS, ALREADY_COMPLETED, ARENA_BAD_TIME, Exception, IdNotFound, INVENTORY_CHAMPION_FULL, INVENTORY_GEAR_FULL, LevelLocked, NOT_ENOUGH_HC, TeamNotComplete, Unknown }
    public enum ResearchLevelUpResult { OK, NotEnoughCurrency, MaxLevel, Locked }
    public enum SetUserDetailsResultType { OK, InvalidAge }
    public class LoadLevelTransactionResult { public bool ServerError { get; set; } public string LevelPath { get; set; } }
    public enum GameClanOperationResult { OK, ClanCheckinCooldown, GuildBankMoneyNotEnough, InsufficientFunds, JOIN1_DENIED_KICKED_TOO_RECENT, NameTaken, Profanity, Restricted, ShortName, TARGET_NOT_FOUND, USER_IS_BANNED }
}
