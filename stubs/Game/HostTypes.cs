// Stand-in of the game host: the Game types the UI uses (data, responses, components).
using System;
using System.Collections.Generic;
namespace Game
{
    public class BattleReportComponent
    {
        public object ChampionReports { get; set; }
        public class ChampionReport
        {
            public object Buffs { get; set; }
            public object Damage { get; set; }
            public object Heal { get; set; }
        }
    }
    public class Boon
    {
        public enum BoonType { HealthPotion }
    }
    public class BuffComponent
    {
        public ApplicationRoleInfo ApplicationRole { get; set; } // {IsClientOffline}
        public object Buffs { get; set; }
        public List<BuffInstance> GetBuffInstances(object a0) => default;
        public event EventHandler OnBuffAdded;
        public event EventHandler OnBuffRemoved;
        public class BuffEventArgs
        {
            public BuffInfo Buff { get; set; } // {Icon,Id,Type}
        }
    }
    public class BuffData
    {
        public string Icon { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
    }
    public class BuffInstance
    {
        public float Duration { get; set; }
        public int RemainingTime { get; set; }
    }
    public class CharacterAnimatorComponent
    {
    }
    public class CharacterComponent
    {
        public object Buff { get; set; }
        public Element Element { get; set; }
        public FactionInfo Faction { get; set; } // {IsAllyWithPlayer}
        public GameObject GameObject { get; set; } // {Enabled,IsDisposed}
        public HealthInfo Health { get; set; } // {Alive,HealthRatio}
        public string HeroID { get; set; }
        public bool IsChampion { get; set; }
        public bool IsJungleCreep { get; set; }
        public bool IsMinion { get; set; }
        public bool IsPlayer { get; set; }
        public object MinimapIconType { get; set; }
        public SpawnInfoInfo SpawnInfo { get; set; } // {ZeroBasedLevel,ZeroBasedStar}
        public enum CharClass { LinkerSupporter, Summon }
    }
    public class CharacterPathProgressionEventArgs
    {
        public float EnemyProgressRatio { get; set; }
        public object ObstacleRatios { get; set; }
        public float PlayerProgressRatio { get; set; }
    }
    public class ClanCreationData
    {
        public void AddCustomProperty(object a0) { }
        public string Avatar { get; set; }
        public string Description { get; set; }
        public object Membership { get; set; }
        public string Name { get; set; }
    }
    public class CombatText
    {
        public object Direction { get; set; }
        public object SourceCharacterElement { get; set; }
        public object SourceCharacterRole { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
    }
    public class CombatTextAnimationComponent
    {
        public void GetCombatTextAnimationData(object a0) { }
    }
    public class CombatTextAnimationData
    {
        public float BezierX { get; set; }
        public float BezierY { get; set; }
        public int Delay { get; set; }
        public enum Direction { X }
        public float Duration { get; set; }
        public object EaseBehavior { get; set; }
        public object EaseType { get; set; }
        public object EndAlpha { get; set; }
        public float EndScale { get; set; }
        public float EndX { get; set; }
        public float EndY { get; set; }
        public string FontColor { get; set; }
        public string FontName { get; set; }
        public object FontSize { get; set; }
        public int GetKey(object a0, object a1, object a2) => default;
        public object ImageFont { get; set; }
        public bool IsBackward { get; set; }
        public object StartAlpha { get; set; }
        public float StartScale { get; set; }
        public float StartX { get; set; }
        public float StartY { get; set; }
    }
    public class ControlChangeEventArgs
    {
        public object ControlMode { get; set; }
    }
    public class ControlModeManager
    {
        public event EventHandler ControlChangeEvent;
        public enum ControlMode { Combo, TAP_TO_MOVE, TouchCast }
        public object CurrentControlMode { get; set; }
    }
    public class DebugDisplayComponent
    {
        public DebugDisplayComponent.TextInfo GetDebugTexts() => default;
        public event EventHandler OnTextModified;
        public bool ShowDebugDisplayTexts { get; set; }
        public object TextInfo { get; set; }
    }
    public class DefendMonitorChangedEventArgs
    {
        public object NumberOfCharactersStillAlive { get; set; }
        public object TotalNumberOfCharacters { get; set; }
    }
    public class ExtensionMethods
    {
    }
    public class GameClanChatComponent
    {
        public event EventHandler ChatMessageReceived;
        public object ChatRoom { get; set; }
        public event EventHandler ChatRoomJoined;
    }
    public class GameClanComponent
    {
        public void CanDemote(object a0, object a1) { }
        public void CanKick(object a0, object a1) { }
        public void CanPromote(object a0, object a1) { }
        public bool CanUpgradeClanLevel() => default;
        public void CheckIn(object a0) { }
        public ClanInfo Clan { get; set; } // {CustomProperties,GetClanAlias,GetClanBattleRating,GetClanGuildBankMoney,GetClanLevel,Me,MemberCount,MemberLimit,Members,Name}
        public object ClanOrderByBattleRating { get; set; }
        public object ClanOrderByContribution { get; set; }
        public event EventHandler ClanWallPostUpdate;
        public void CreateClan(object a0, object a1) { }
        public void DemoteMember(object a0, object a1) { }
        public string GetBattleRatingLeaderboardId() => default;
        public void GetCheckInCurrentStep() { }
        public ClanCheckInRewardData GetCheckInRewardAtIndex(object a0) => default;
        public void GetClanIncreaseLevelCost(object a0) { }
        public void GetClanMemberObject(object a0, object a1, object a2) { }
        public TimeSpan GetClanSpecs() => default;
        public void GetClanStatAtIndex(object a0, object a1) { }
        public void GetClanStatCount(object a0) { }
        public void GetSearchedClanAtIndex(object a0, object a1) { }
        public int GetSearchedClanCount(object a0) => default;
        public bool HasCheckedIn() => default;
        public bool HasClan { get; set; }
        public bool IsFriend(object a0) => default;
        public void JoinClan(object a0, object a1) { }
        public void KickMember(object a0, object a1) { }
        public void LeaveClan(object a0) { }
        public object NbCheckIn { get; set; }
        public void PromoteMember(object a0, object a1) { }
        public void SearchClan(object a0, object a1) { }
        public void SelectFilter(object a0) { }
        public void SendGiftToAllClan(object a0) { }
        public void UpgradeClanLevel(object a0) { }
    }
    public class GameClientComponent
    {
        public void AnswerGroupPlayInvitation(object a0, object a1, object a2, object a3) { }
        public object ClientIdVersion { get; set; }
        public object CoopDifficulty { get; set; }
        public object CurrentGameMode { get; set; }
        public void DebugMobaSwitchFaction(object a0) { }
        public bool EnableCoopMode { get; set; }
        public void EnterGroupPlayTeamRoom() { }
        public void ExitGroupPlayTeamRoom() { }
        public void GetInvitedFriendInfo(object a0) { }
        public enum GroupInviteFriendStatus { Declined, DisbaleCoop, DisbaleMoba, InvitedInRoom, None, Online, TimeOut, TimeOutBusy }
        public event EventHandler GroupPlayRoomCreated;
        public event EventHandler GroupPlayRoomError;
        public event EventHandler GroupPlayRoomExit;
        public event EventHandler GroupPlayRoomInfoUpdate;
        public event EventHandler GroupPlayRoomInviteAccepted;
        public event EventHandler GroupPlayRoomInviteAnswerReceived;
        public event EventHandler GroupPlayRoomInviteReceived;
        public event EventHandler GroupPlayRoomStartJoinMatch;
        public bool IsInMultiplayerGame { get; set; }
        public bool IsOptionalUpdate { get; set; }
        public void JoinGroupPlayTeamRoom(object a0) { }
        public void KickFriendFromGroupPlay(object a0) { }
        public void NativeMarkAs(object a0) { }
        public void NativeOnStartPrivateMatch() { }
        public void NativeSetMobaAvatarHero(object a0) { }
        public void NativeSetMobaChampion(object a0) { }
        public bool NativeStartAutomatch(object a0, object a1, object a2) => default;
        public void NativeStopAutomatch() { }
        public event EventHandler OnAutomatchJoined;
        public void ResetGroupPlay() { }
        public void SendGroupPlayInvitation(object a0) { }
        public void SendResumeTSServer(object a0) { }
        public object ServerClientIdVersion { get; set; }
        public void SetGroupPlayReady(object a0) { }
        public event EventHandler StartReloadMultiplayerLevel;
        public class UIRoomInfo
        {
            public object owner { get; set; }
            public string ownerFedId { get; set; }
            public string roomId { get; set; }
        }
    }
    public class GameCmd
    {
        public object Args { get; set; }
        public object Cmd { get; set; }
        public object Execute { get; set; }
    }
    public class GameCrashlyticsComponent
    {
        public object kCurrentMenu { get; set; }
    }
    public class GameGlobalChatComponent
    {
        public event EventHandler ChatMessageReceived;
        public object ChatRoom { get; set; }
        public event EventHandler ChatRoomJoined;
    }
    public class GameInputManagerComponent
    {
        public void AddKeyReleaseListener(object a0, object a1) { }
        public void RemoveKeyReleaseListener(object a0, object a1) { }
    }
    public class GameLegacyPerformanceProfileComponent
    {
        public object CurrentGeneration { get; set; }
        public void RemoveOverwriteGeneration() { }
        public void SetCurrentGeneration(object a0) { }
    }
    public class GameLocalizationComponent
    {
        public void ApplyFontAsLengthEncode(object a0) { }
        public int CountIdsThatContainsFilter(object a0, object a1) => default;
        public string FormatNumber(object a0) => default;
        public void FormatPercentage(object a0) { }
        public string FormatString(object a0) => default;
        public string FormatString(object a0, object a1) => default;
        public object Language { get; set; }
        public void SetClientAndServerLanguageAsync(object a0, object a1) { }
        public void SetLanguage(object a0) { }
        public WorldInfo World { get; set; } // {GetGameDatabase}
    }
    public class GameLocalizationFormatterComponent
    {
        public object CheckTurkishCharacters { get; set; }
    }
    public class GameMatchmakingComponent
    {
        public void CancelMatchmaking() { }
        public GameMatchmakingComponent.MultiplayerLobbyState CurrentLobbyState { get; set; }
        public event EventHandler LobbyStateChanged;
        public event EventHandler MatchmakingCancelled;
        public event EventHandler OnLobbyInfoUpdated;
        public void StopUpdateLobby() { }
        public enum UserLobbyState { Active, Ready }
        public enum MultiplayerLobbyState { CHARACTER_SELECTION, ChooseHero, CONNECTING, COUNTDOWN, JOINING_TEAM, None, PickOpposingPlayer, ReadyForHero, ReadyForMatch, ReadyToStartMatch, SEARCHING }
    }
    public class GameNotificationComponent
    {
        public NotificationQueueInfo NotificationQueue { get; set; } // {Shift}
        public event EventHandler NotificationReceived;
        public class Notification
        {
            public enum ButtonAction { DoAction }
            public enum NotificationName { BuildingInProgress, Challenge, FriendlyDuelFinished, TYPE_ACHIEVEMENT, TYPE_ARENA, TYPE_DAILY_QUEST, TYPE_FRIEND_REQUEST, TYPE_INBOX_MESSAGE, TYPE_NEW_GAME_MODE, TYPE_NEW_RANKING_RIVAL_UNLOCKED, TYPE_NEW_RIVAL_UNLOCKED, TYPE_NEW_SCENARIO_UNLOCKED }
            public string NotifName { get; set; }
            public string TextID { get; set; }
            public object TextParams { get; set; }
            public object Variables { get; set; }
        }
    }
    public class GameSocialComponent
    {
        public void AddFriend(object a0, object a1, object a2, object a3, object a4, object a5, object a6) { }
        public void CancelSentPendingRequest(object a0, object a1) { }
        public void DeleteFriend(object a0, object a1, object a2, object a3, object a4, object a5) { }
        public void GetFriendByName(object a0, object a1) { }
        public void GetSocialProfileTask(object a0, object a1, object a2) { }
        public void MakeChoiceOnPendingRequest(object a0, object a1, object a2) { }
        public void Refresh(object a0, object a1, object a2) { }
        public void SendGift(object a0, object a1) { }
        public object SocialData { get; set; }
        public class FriendRequestResponse
        {
            public object SubStatus { get; set; }
        }
        public class ProfileInfoResponse
        {
            public ProfileInfoInfo ProfileInfo { get; set; } // {Avatar,Level,Name}
        }
        public class SendGiftResponse
        {
            public object Status { get; set; }
        }
        public class SocialRequestResponse
        {
            public object Status { get; set; }
            public object SubStatus { get; set; }
        }
        public class SuggestedFriendListResponse
        {
            public object Status { get; set; }
            public object SubStatus { get; set; }
            public object SuggestedFriends { get; set; }
        }
    }
    public class GameSpeedComponent
    {
        public object BaseSpeed { get; set; }
    }
    public class GameplayComponent
    {
        public GameMode? GameMode { get; set; }
    }
    public class GraphicsSettingsComponent
    {
        public string DeviceGPUName { get; set; }
        public object DevicePhysicalPixelHeight { get; set; }
        public object DevicePhysicalPixelWidth { get; set; }
        public string DeviceProfile { get; set; }
        public void GetValue(object a0) { }
        public void InputGraphicsSettings(object a0) { }
        public object isConfigFileAvailable { get; set; }
        public void LoadUserSettings() { }
        public void ResetSettings() { }
        public void SaveUserSettingsToFile() { }
        public void SetValue(object a0, object a1) { }
        public object UserExternalSettings { get; set; }
    }
    public class GroupPlayRoomEventArgs
    {
        public object RoomInfo { get; set; }
    }
    public class GroupPlayRoomInviteAnswerEventArgs
    {
        public object AnswerType { get; set; }
        public string FedId { get; set; }
        public string PlayerName { get; set; }
    }
    public class HUDCmd
    {
        public string HintImage { get; set; }
        public string[] HintPosition { get; set; }
        public object HUDDisplayMode { get; set; }
    }
    public class HealthBarInfoChangedEventArgs
    {
        public object BuffIconsVisible { get; set; }
        public bool HealthBarVisible { get; set; }
        public object Owner { get; set; }
        public UpdateInfoInfo UpdateInfo { get; set; } // {BuffsToUpdate,ChannelingTime,CharacterRole,CharacterScreenPos,CombatTexts,Damageable,DebugText,HealthAmount,HealthBarScreenPos,HealthBarType,IsFocused,MaxHealth,ShieldAmount,ShieldMax}
    }
    public class HealthBarRegisterEventArgs
    {
        public object BuffIconsVisible { get; set; }
        public bool HealthBarVisible { get; set; }
        public bool IsNew { get; set; }
        public float LargeNotches { get; set; }
        public OwnerInfo Owner { get; set; } // {Name}
        public float SmallNotches { get; set; }
        public UpdateInfoInfo UpdateInfo { get; set; } // {BuffsToUpdate,CharacterRole,CharacterScreenPos,CombatTexts,Damageable,HealthAmount,HealthBarScreenPos,HealthBarType,MaxHealth,ShieldAmount,ShieldMax}
    }
    public class HudComponent
    {
        public bool CanLockSkills { get; set; }
        public event EventHandler ChangeAutomodeAvailabilityEvent;
        public event EventHandler CharacterChangedEvent;
        public event EventHandler CharacterIntroEvent;
        public void DispatchSocialHubPushMenu() { }
        public event EventHandler ErrorMessageEvent;
        public event EventHandler FadeInFadeOutEvent;
        public void GetCurrentMissionObjectiveString() { }
        public void GetPlayerObject() { }
        public event EventHandler GetSocialHUBIconUIBitmap;
        public bool IsAutomodeAvailable { get; set; }
        public bool IsAutomodeEnabled() => default;
        public bool IsAutoModeEnabled() => default;
        public bool IsAutomodeUnlocked() => default;
        public void IsEnableFPSMeasure() { }
        public bool IsTacticalModeEnabled() => default;
        public event EventHandler KeyPressedEvent;
        public object MenuBitmapTextureCacheSize { get; set; }
        public event EventHandler MOBAKillNotificationEvent;
        public event EventHandler MOBATeamScoreChanged;
        public void OnHUDReady() { }
        public void OnPressSocialHUBFeature(object a0) { }
        public object OnRemoveParty { get; set; }
        public object OnShowDebugPopup { get; set; }
        public void OnShowErrorPopup(object a0, object a1, object a2, object a3, object a4, object a5) { }
        public object OnShowThrobber { get; set; }
        public event EventHandler OnShowTimer;
        public void OnSkipTransition(object a0) { }
        public event EventHandler OrientationChangedEvent;
        public event EventHandler PlayerCharacterInfoUpdateEvent;
        public void PlayerGiveUp() { }
        public string recordFpsName { get; set; }
        public string RemoveDebugText { get; set; }
        public event EventHandler RemoveSocialHUBLeaderboardName;
        public bool ShouldFocusFire() => default;
        public bool ShouldUpdateSkills() => default;
        public event EventHandler ShowEncounterStartEvent;
        public void ShowResultScreen(object a0, object a1) { }
        public event EventHandler ShowResultScreenEvent;
        public event EventHandler SkillInfoUpdateEvent;
        public event EventHandler SkillUsedByAIEvent;
        public event EventHandler SocialHUBChestStatusEvent;
        public event EventHandler SocialHUBRequestMenuEvent;
        public void StartMeasureFPS() { }
        public void ToggleAutomode() { }
        public event EventHandler TransitionBeginEvent;
        public event EventHandler TransitionEndEvent;
        public event EventHandler UpdateCharacterComboEvent;
        public string UpdateDebugText { get; set; }
        public string UpdateFPSText { get; set; }
        public event EventHandler UpdateSocialHUBLeaderboardName;
        public class ButtonAction
        {
            public Action<object, PopUpAnswer> Callback { get; set; }
            public string TextId { get; set; }
        }
        public class ChangeAutomodeAvailabilityEventArgs
        {
            public bool IsAvailable { get; set; }
        }
        public class CharacterIntroEventArgs
        {
            public bool CanBeSkipped { get; set; }
            public string CharacterName { get; set; }
            public string TransitionID { get; set; }
        }
        public class EncounterStartEventArgs
        {
            public object Sound { get; set; }
            public object StringToDisplay { get; set; }
        }
        public class ErrorMessageEventArgs
        {
            public string Id { get; set; }
            public string Message { get; set; }
            public bool Visible { get; set; }
        }
        public class FadeInFadeOutEventArgs
        {
            public uint Color { get; set; } // {ToColor32}
            public float Duration { get; set; }
            public object EndCallback { get; set; }
            public object FadeIn { get; set; }
        }
        public class KeyPressEventArgs
        {
            public object key { get; set; }
        }
        public class PlayerCharacterInfoUpdateEventArgs
        {
            public object id { get; set; }
            public object playerCharacter { get; set; }
            public object skill { get; set; }
        }
        public class ResultScreenEventArgs
        {
            public object CompletedRounds { get; set; }
            public object GameResult { get; set; }
            public bool IsTimeout { get; set; }
            public object PlayAnimation { get; set; }
            public enum Result { Defeat, VICTORY, Victory }
        }
        public class ShowTimerDelegate
        {
        }
        public class SkillInfoUpdateEventArgs
        {
            public object CharacterSwitch { get; set; }
            public object HudPosition { get; set; }
            public SkillToUpdateInfo SkillToUpdate { get; set; } // {ChannelingRemainingTimeRatio,ChargeCount,CooldownRemainingTimeRatio,CurrentChargeCount,EffectiveCooldown,IconPath,IsAutoAttack,IsDirectionalSkill,IsQueued,IsSkillBlocked,IsSkillInUse,IsSkillLocked,MulticastDelayRemainingTimeRatio,SkillHudPosition,SkillID,SkillOwner,SkillType}
        }
        public class SkillUsedByAIEventArgs
        {
            public object HudPosition { get; set; }
        }
        public class SkipTransitionEventArgs
        {
            public string TransitionID { get; set; }
        }
        public class SocialHUBChestStatusEventArgs
        {
            public int Amount { get; set; }
            public enum ChestStatus { Collect, NotReady, Waiting }
            public string CurrencyID { get; set; }
            public string ID { get; set; }
            public int RemainingTime { get; set; }
            public object ScreenPosition { get; set; }
            public object Status { get; set; }
        }
        public class UpdateCharacterComboEventArgs
        {
            public object ComboValue { get; set; }
            public float DamageBonus { get; set; }
            public float TimerRatio { get; set; }
            public bool Visible { get; set; }
        }
    }
    public class HudGamepadComponent
    {
        public bool IsInCancelZone { get; set; }
        public bool IsInLockZone { get; set; }
        public void MOBACameraDragZone(object a0, object a1) { }
        public void OnSwitchCharacter(object a0) { }
        public void ScreenTouch(object a0, object a1) { }
        public void UpdateJoystickButton(object a0, object a1) { }
        public void UpdateSkillButton(object a0, object a1, object a2, object a3) { }
        public enum HudSkillButtonId { Active1, Active2, Active3, Attack, PICK_UP, SKILL_1, SKILL_2, SKILL_3, Spell4Button, Spell5Button }
    }
    public class HudHealthBarsComponent
    {
        public event EventHandler HealthBarInfoChangedEvent;
        public event EventHandler HealthBarRegisterEvent;
        public bool ShowElementIconOnHPBar { get; set; }
        public enum HealthBarType { Escort, GenericMonster, HEALTHBAR_STANDARD, HPBar, PlayerCharacter, PortraitBar, PrimaryTarget, SecondaryTarget }
    }
    public class ICharacterPathProgression
    {
        public event EventHandler CharacterPathProgressionUpdateEvent;
    }
    public class IDefendMonitor
    {
        public event EventHandler DefendMonitorChangedEvent;
        public void OnDefendMonitorChanged() { }
    }
    public class IKillCounter
    {
        public event EventHandler KillCounterChangedEvent;
        public void OnKillCounterChanged() { }
    }
    public class KillCounterChangedEventArgs
    {
        public FactionInfo Faction { get; set; } // {CharactersInTheFaction,IsPlayerFaction}
        public object NumberOfEnemiesKilled { get; set; }
        public object NumberOfEnemiesToKill { get; set; }
    }
    public class LevelTable
    {
    }
    public class MainCharacterHudInterfaceComponent
    {
    }
    public class MainMenuRoomComponent
    {
        public void AddOffsetAt(object a0, object a1) { }
        public BackgroundType BackgroundType { get; set; }
        public void ChangeBackgroundImage(object a0, object a1) { }
        public void ChangeBackgroundScene(object a0) { }
        public void DeactivateRoom() { }
        public GameObject GameObject { get; set; } // {Name}
        public void PauseCameraAnimation() { }
        public void PlayAnimationAt(object a0, object a1) { }
        public void PlayCameraAnimation(object a0, object a1) { }
        public void ResumeCameraAnimation() { }
        public enum RoomBackgroundType { Clouds, Default, FullScreenScene, Global, VisualNovel }
        public void RotatePositionAt(object a0, object a1) { }
        public void SetAsCurrent() { }
        public void SetupSkinAndVFXForMenuHierarchy(object a0, object a1) { }
        public void SpawnCharacterAt(object a0, object a1, object a2) { }
        public void SpawnVFXAtPosition(object a0, object a1) { }
        public void UnspawnCharacterAt(object a0) { }
    }
    public class MinimapComponent
    {
        public object UpdateMinimap { get; set; }
        public void UpdateMinimapCameraMovement(object a0, object a1) { }
        public class MinimapCharacter
        {
            public CharacterInfo Character { get; set; } // {IsChampion,IsDead,MinimapIconType,Name}
            public enum Position { X, Y }
            public RotationInfo Rotation { get; set; } // {Degrees}
        }
    }
    public class MultiplayerComponent
    {
        public DateTime GameTime { get; set; }
        public void GetRemainingTimeBeforeRespawn(object a0) { }
        public MyPlayerInfo MyPlayer { get; set; } // {Character,Faction}
        public event EventHandler OnCountdownUpdate;
        public event EventHandler OnEnterMobaBeginnerMode;
        public object PingValue { get; set; }
        public List<PlayerVO> Players { get; set; }
        public void SendFakeOnlineError(object a0) { }
        public class CountdownUpdateEvent
        {
            public object NewValue { get; set; }
        }
    }
    public class OffScreenMarkersComponent
    {
        public object RemoveOffScreenMarker { get; set; }
        public object UpdateOffScreenMarker { get; set; }
        public class OffscreenMarker
        {
            public Clan Data { get; set; }
            public object HealthDescription { get; set; }
            public string ImagePath { get; set; }
            public object ScreenPosition { get; set; }
            public string Type { get; set; }
            public bool Visible { get; set; }
        }
    }
    public class PingComponent
    {
        public event EventHandler MOBAPingEvent;
        public void RequestMinimapPing(object a0, object a1) { }
        public class MOBAPingEventArgs
        {
            public object PingPosition { get; set; }
            public object PingType { get; set; }
        }
    }
    public class PlayerComponent
    {
        public object Assists { get; set; }
        public CharacterInfo Character { get; set; } // {Buff,Element,Faction,GameObject,Health,HeroID,IsChampion,IsDead,IsPlayer}
        public object Deaths { get; set; }
        public FactionInfo Faction { get; set; } // {Name}
        public string FedId { get; set; }
        public bool IsLocalPlayer { get; set; }
        public object Kills { get; set; }
        public int Level { get; set; }
        public string PlayerName { get; set; }
        public int XPRatioToNextLevel { get; set; }
    }
    public class PlayerPartySpawnerComponent
    {
        public void StartLevelWithLoadout(object a0, object a1, object a2) { }
        public void StartMOBAGame() { }
    }
    public class PotionManagerComponent
    {
        public bool CanUsePotions { get; set; }
        public int GetCurrentPotionAmount(object a0) => default;
        public bool IsInCooldown { get; set; }
        public event EventHandler PotionsChangedEvent;
        public object RemainingCooldown { get; set; }
        public void SpendPotions(object a0, object a1) { }
    }
    public class ProfileManagerComponent
    {
        public void LoadPlayerProfileForCredential(object a0, object a1) { }
    }
    public class SkillComponent
    {
        public enum Type { PASSIVE, Passive }
        public enum SkillHudPositionId { Attack, BasicAttack, LEADER, PASSIVE_1, Skill1, Skill2, Skill3, Skill4, Skill5, SKILL_0, SKILL_1, SKILL_2, SKILL_3 }
    }
    public class SocialDataObject
    {
        public string Alias { get; set; }
        public int? ArenaScore { get; set; }
        public string Avatar { get; set; }
        public int BattleRating { get; set; }
        public object ChampionLending { get; set; }
        public string FedId { get; set; }
        public bool IsChampionLendingLoaded { get; set; }
        public bool IsOnline { get; set; }
        public DateTime LastLogin { get; set; }
        public int Level { get; set; }
        public int? MobaScore { get; set; }
        public string Name { get; set; }
        public string RequestId { get; set; }
    }
    public class SocialHUBRoomComponent
    {
        public event EventHandler EnteredLeaderboardSectionEvent;
        public event EventHandler ExitedLeaderboardSectionEvent;
    }
    public class StarComponent
    {
        public enum StarType { Awakened, Regular, Weak }
    }
    public class TacticalModeComponent
    {
        public bool EnterTacticalMode() => default;
        public void ExitTacticalMode() { }
        public bool IsAvailable() => default;
        public bool IsTacticalModeEnabled { get; set; }
        public void PauseInTacticalMode() { }
        public void PlayInTacticalMode() { }
        public event EventHandler TacticalModeDisabledEvent;
    }
    public class TutorialComponent
    {
        public void CompletedTuto(object a0, object a1) { }
        public void CompleteRemainingTutorial() { }
        public void CompleteTutorialSideBlock(object a0) { }
        public bool IsTutorialEnabled { get; set; }
        public bool? IsTutorialRunning { get; set; }
        public void JustEndIt() { }
        public void OnDeadScreen(object a0, object a1, object a2) { }
        public bool OnMenuOpen(object a0) => default;
        public void StartTutorial() { }
        public event EventHandler TutorialBeginEvent;
        public event EventHandler TutorialEndedEvent;
        public event EventHandler TutorialFailureEvent;
        public event EventHandler TutorialReconnectionEvent;
        public event EventHandler TutorialRepeatEvent;
        public event EventHandler TutorialRunSideStepEvent;
        public object Tutos { get; set; }
    }
    public class TutorialData
    {
        public string DebugName { get; set; }
        public string Description { get; set; }
        public string FailureId { get; set; }
        public string Icon { get; set; }
        public string Id { get; set; }
        public string NextId { get; set; }
        public TutorialDefInfo TutorialDef { get; set; } // {TutorialDataList}
        public string TutorialDefName { get; set; }
    }
    public class TutorialDefData
    {
    }
    public class TutorialEventArgs
    {
        public TdataInfo Tdata { get; set; } // {Id}
    }
    public class UICmd
    {
        public bool AllowInteractions { get; set; }
        public float Duration { get; set; }
        public object ExitParam { get; set; }
        public string ExitType { get; set; }
        public bool HighlightTarget { get; set; }
        public int ListTargetIndex { get; set; }
        public object RewardsTableList { get; set; }
        public string StringId { get; set; }
        public string TargetId { get; set; }
        public string[] TextPosition { get; set; }
    }
    public class WorldExtensions
    {
        public DateTime GetWorldServerTime(object a0) => default;
    }
}