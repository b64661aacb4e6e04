// Stand-in of the game host: the battle's components the HUD listens to (characters, buffs, health bars, skills, minimap, pings); the stand-in simulates no fight, they hold what the host sets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
    public class BuffData { public string Id { get; set; } public string Icon { get; set; } public BuffType Type { get; set; } }
    public class BuffInstance { public TimeSpan? Duration { get; set; } public TimeSpan? RemainingTime { get; set; } }

    public class BuffComponent : Component
    {
        public class BuffEventArgs : EventArgs { public BuffData Buff { get; set; } }
        public class Role { public bool IsClientOffline { get; set; } = true; }
        public Role ApplicationRole { get; } = new Role();
        public Dictionary<BuffData, List<BuffInstance>> Buffs { get; } = new Dictionary<BuffData, List<BuffInstance>>();
        public event EventHandler<BuffEventArgs> OnBuffAdded;
        public event EventHandler<BuffEventArgs> OnBuffRemoved;
        public List<BuffInstance> GetBuffInstances(BuffData buff) => Buffs.TryGetValue(buff, out var l) ? l : new List<BuffInstance>();
        public void AddBuff(BuffData buff, BuffInstance instance)
        {
            if (!Buffs.TryGetValue(buff, out var l)) Buffs[buff] = l = new List<BuffInstance>();
            l.Add(instance);
            OnBuffAdded?.Invoke(this, new BuffEventArgs { Buff = buff });
        }
        public void RemoveBuff(BuffData buff) { if (Buffs.Remove(buff)) OnBuffRemoved?.Invoke(this, new BuffEventArgs { Buff = buff }); }
    }

    public class Boon { public enum BoonType { HealthPotion } }

    public class CharacterComponent : Component
    {
        public enum CharClass { Warrior, Tank, Support, LinkerSupporter, Summon }
        public class FactionInfo { public string Name { get; set; } public bool IsAlly { get; set; } public bool IsPlayerFaction { get; set; } public bool IsAllyWithPlayer() => IsAlly || IsPlayerFaction; public bool IsEnemyTowardsPlayer() => !IsAllyWithPlayer(); public List<CharacterComponent> CharactersInTheFaction { get; set; } = new List<CharacterComponent>(); }
        public class HealthInfo { public bool Alive => Amount > 0; public float Amount { get; set; } = 1; public float Max { get; set; } = 1; public float HealthRatio => Max <= 0 ? 0 : Amount / Max; }
        public class SpawnInfoData { public int ZeroBasedLevel { get; set; } public int ZeroBasedStar { get; set; } }
        public string HeroID { get; set; }
        public string Name => GameObject?.Name;
        public Element Element { get; set; }
        public FactionInfo Faction { get; set; } = new FactionInfo();
        public HealthInfo Health { get; } = new HealthInfo();
        public BuffComponent Buff => GameObject?.GetComponent<BuffComponent>();
        public bool IsChampion { get; set; }
        public bool IsJungleCreep { get; set; }
        public bool IsMinion { get; set; }
        public bool IsPlayer { get; set; }
        public bool IsDead => !Health.Alive;
        public MinimapIconType MinimapIconType { get; set; }
        public SpawnInfoData SpawnInfo { get; set; } = new SpawnInfoData();
        public int NumberOfGoldDrops { get; set; }
        public T GetComponent<T>() where T : class => GameObject?.GetComponent<T>();
    }

    public class PlayerComponent : Component
    {
        public CharacterComponent Character { get; set; }
        public CharacterComponent.FactionInfo Faction { get; set; }
        public string FedId { get; set; }
        public string PlayerName { get; set; }
        public bool IsLocalPlayer { get; set; }
        public int Level { get; set; }
        public float XPRatioToNextLevel { get; set; }
        public int Kills { get; set; }
        public int Deaths { get; set; }
        public int Assists { get; set; }
    }

    public class BattleReportComponent : Component
    {
        public class ChampionReport { public float Damage { get; set; } public float Heal { get; set; } public Dictionary<BuffData, Time> Buffs { get; set; } = new Dictionary<BuffData, Time>(); }
        public Dictionary<CharacterComponent, ChampionReport> ChampionReports { get; } = new Dictionary<CharacterComponent, ChampionReport>();
    }

    public class CharacterAnimatorComponent : Component { }
    public class MainCharacterHudInterfaceComponent : Component
    {
        public Dictionary<string, int> SkillLevels { get; set; } = new Dictionary<string, int>();
        public int GetSkillLevel(string skillId) => SkillLevels.TryGetValue(skillId ?? "", out var l) ? l : 1;
        public Dictionary<string, object> GetSkillConstants(string skillId) => World?.GetGameDatabase()?.GetSkillDescriptionConstants(null, skillId, null, GetSkillLevel(skillId)) ?? new Dictionary<string, object>();
    }

    public class CharacterPathProgressionEventArgs : EventArgs { public float PlayerProgressRatio { get; set; } public float EnemyProgressRatio { get; set; } public List<float> ObstacleRatios { get; set; } = new List<float>(); }
    public class DefendMonitorChangedEventArgs : EventArgs { public int NumberOfCharactersStillAlive { get; set; } public int TotalNumberOfCharacters { get; set; } }
    public class KillCounterChangedEventArgs : EventArgs { public CharacterComponent.FactionInfo Faction { get; set; } public int NumberOfEnemiesKilled { get; set; } public int NumberOfEnemiesToKill { get; set; } }
    public interface ICharacterPathProgression { event EventHandler<CharacterPathProgressionEventArgs> CharacterPathProgressionUpdateEvent; }
    public interface IDefendMonitor { event EventHandler<DefendMonitorChangedEventArgs> DefendMonitorChangedEvent; void OnDefendMonitorChanged(); }
    public interface IKillCounter { event EventHandler<KillCounterChangedEventArgs> KillCounterChangedEvent; void OnKillCounterChanged(); }

    public class CombatText
    {
        public string Text { get; set; }
        public CombatTextType Type { get; set; }
        public Vector2 Direction { get; set; }
        public CharacterRole SourceCharacterRole { get; set; }
        public Element SourceCharacterElement { get; set; }
    }

    public class CombatTextAnimationData
    {
        public static int GetKey(CombatTextType type, CharacterRole target, CharacterRole source) => ((int)type * 100 + (int)target) * 100 + (int)source;
        public Vector2 Direction { get; set; }
        public float StartX { get; set; }
        public float StartY { get; set; }
        public float EndX { get; set; }
        public float EndY { get; set; }
        public float BezierX { get; set; }
        public float BezierY { get; set; }
        public float StartScale { get; set; } = 1f;
        public float EndScale { get; set; } = 1f;
        public float StartAlpha { get; set; } = 1f;
        public float EndAlpha { get; set; }
        public float Delay { get; set; }
        public float Duration { get; set; } = 1000f;
        public CombatTextEasingTypes EaseType { get; set; }
        public CombatTextEasingBehaviorTypes EaseBehavior { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; } = 40;
        public uint FontColor { get; set; } = 0xFFFFFF;
        public bool ImageFont { get; set; }
        public bool IsBackward { get; set; }
    }

    public class CombatTextAnimationComponent : Component
    {
        public static Dictionary<int, List<CombatTextAnimationData>> Data { get; } = new Dictionary<int, List<CombatTextAnimationData>>();
        public bool ContainsKey(int key) => Data.ContainsKey(key);
        public List<CombatTextAnimationData> GetCombatTextAnimationData(int key) => Data.TryGetValue(key, out var l) ? l : new List<CombatTextAnimationData> { new CombatTextAnimationData() };
    }

    public class ControlChangeEventArgs : EventArgs { public ControlModeManager.ControlMode ControlMode { get; set; } }
    public class ControlModeManager : Component
    {
        public enum ControlMode { TouchCast, TAP_TO_MOVE, Combo }
        public ControlMode CurrentControlMode { get; private set; }
        public event EventHandler<ControlChangeEventArgs> ControlChangeEvent;
        public void SetControlMode(ControlMode mode) { CurrentControlMode = mode; ControlChangeEvent?.Invoke(this, new ControlChangeEventArgs { ControlMode = mode }); }
    }

    public class DebugDisplayComponent : Component
    {
        public class TextInfo { public int Id { get; set; } public string Text { get; set; } public float X { get; set; } public float Y { get; set; } public float Scale { get; set; } = 1f; }
        public delegate void TextModifiedHandler(DebugDisplayComponent sender, int id);
        public static bool ShowDebugDisplayTexts { get; set; }
        readonly List<TextInfo> texts = new List<TextInfo>();
        public event TextModifiedHandler OnTextModified;
        public List<TextInfo> GetDebugTexts() => texts;
        public void SetText(int id, string text)
        {
            var t = texts.FirstOrDefault(x => x.Id == id);
            if (t == null) texts.Add(t = new TextInfo { Id = id });
            t.Text = text;
            OnTextModified?.Invoke(this, id);
        }
    }

    public class HudHealthBarsComponent : Component
    {
        public enum HealthBarType { HEALTHBAR_STANDARD, PlayerCharacter, GenericMonster, Escort, HPBar, PortraitBar, PrimaryTarget, SecondaryTarget }
        public static bool ShowElementIconOnHPBar { get; set; }
        public event EventHandler<HealthBarInfoChangedEventArgs> HealthBarInfoChangedEvent;
        public event EventHandler<HealthBarRegisterEventArgs> HealthBarRegisterEvent;
        public void Register(HealthBarRegisterEventArgs e) => HealthBarRegisterEvent?.Invoke(this, e);
        public void Update(HealthBarInfoChangedEventArgs e) => HealthBarInfoChangedEvent?.Invoke(this, e);
    }

    public class HealthBarUpdateInfo
    {
        public HudHealthBarsComponent.HealthBarType HealthBarType { get; set; }
        public CharacterRole CharacterRole { get; set; }
        public float HealthAmount { get; set; }
        public float MaxHealth { get; set; }
        public float ShieldAmount { get; set; }
        public float ShieldMax { get; set; }
        public float ChannelingTime { get; set; }
        public Vector2 CharacterScreenPos { get; set; }
        public Vector2 HealthBarScreenPos { get; set; }
        public bool IsFocused { get; set; }
        public string DebugText { get; set; }
        public CharacterComponent Damageable { get; set; }
        public BuffComponent BuffsToUpdate { get; set; }
        public List<CombatText> CombatTexts { get; set; } = new List<CombatText>();
    }

    public class HealthBarInfoChangedEventArgs : EventArgs { public GameObject Owner { get; set; } public bool HealthBarVisible { get; set; } public bool BuffIconsVisible { get; set; } public HealthBarUpdateInfo UpdateInfo { get; set; } = new HealthBarUpdateInfo(); }
    public class HealthBarRegisterEventArgs : HealthBarInfoChangedEventArgs { public bool IsNew { get; set; } public float LargeNotches { get; set; } = 1000; public float SmallNotches { get; set; } = 100; }

    public class SkillComponent : Component
    {
        public enum Type { Active, PASSIVE }
        /// <summary>The HUD's skill slots: the basic attack is slot 0 (the inventory's SKILL_0), the leader skill the passive slot.</summary>
        public enum SkillHudPositionId { SKILL_0, SKILL_1, SKILL_2, SKILL_3, PASSIVE_1, Attack, Skill4, Skill5, BasicAttack = SKILL_0, LEADER = PASSIVE_1 }
        public class SkillState
        {
            public string SkillID { get; set; }
            public string IconPath { get; set; }
            public Type SkillType { get; set; }
            public SkillHudPositionId SkillHudPosition { get; set; }
            public CharacterComponent SkillOwner { get; set; }
            public float CooldownRemainingTimeRatio { get; set; }
            public float ChannelingRemainingTimeRatio { get; set; }
            public float MulticastDelayRemainingTimeRatio { get; set; }
            public float EffectiveCooldown { get; set; }
            public int ChargeCount { get; set; }
            public int CurrentChargeCount { get; set; }
            public bool AutoAttack { get; set; }
            public bool IsAutoAttack() => AutoAttack;
            public bool IsDirectionalSkill { get; set; }
            public bool IsQueued { get; set; }
            public bool IsSkillBlocked { get; set; }
            public bool IsSkillInUse { get; set; }
            public bool IsSkillLocked { get; set; }
        }
    }

    public partial class HudComponent : Component
    {
        public class ButtonAction { public string TextId { get; set; } public Action<string> Callback { get; set; } }
        public class ChangeAutomodeAvailabilityEventArgs : EventArgs { public bool IsAvailable { get; set; } }
        public class CharacterIntroEventArgs : EventArgs { public string CharacterName { get; set; } public string TransitionID { get; set; } public bool CanBeSkipped { get; set; } }
        public class EncounterStartEventArgs : EventArgs { public string StringToDisplay { get; set; } public string Sound { get; set; } }
        public class ErrorMessageEventArgs : EventArgs { public string Id { get; set; } public string Message { get; set; } public bool Visible { get; set; } }
        public class FadeInFadeOutEventArgs : EventArgs { public bool FadeIn { get; set; } public float Duration { get; set; } public Color Color { get; set; } public Action EndCallback { get; set; } }
        public class KeyPressEventArgs : EventArgs { public Keyboard.Key key { get; set; } }
        public class PlayerCharacterInfoUpdateEventArgs : EventArgs { public string id { get; set; } public GameObject playerCharacter { get; set; } public SkillComponent skill { get; set; } }
        public class ResultScreenEventArgs : EventArgs
        {
            public enum Result { Victory, Defeat }
            public Result GameResult { get; set; }
            public bool IsTimeout { get; set; }
            public bool PlayAnimation { get; set; } = true;
            public int CompletedRounds { get; set; }
        }
        public class SkillInfoUpdateEventArgs : EventArgs { public SkillComponent.SkillHudPositionId HudPosition { get; set; } public bool CharacterSwitch { get; set; } public SkillComponent.SkillState SkillToUpdate { get; set; } }
        public class SkillUsedByAIEventArgs : EventArgs { public SkillComponent.SkillHudPositionId HudPosition { get; set; } }
        public class SkipTransitionEventArgs : EventArgs { public string TransitionID { get; set; } }
        public class SocialHUBChestStatusEventArgs : EventArgs
        {
            public enum ChestStatus { NotReady, Waiting, Collect }
            public string ID { get; set; }
            public ChestStatus Status { get; set; }
            public string CurrencyID { get; set; }
            public int Amount { get; set; }
            public float RemainingTime { get; set; }
            public Vector2 ScreenPosition { get; set; }
        }
        public class UpdateCharacterComboEventArgs : EventArgs { public bool Visible { get; set; } public int ComboValue { get; set; } public float DamageBonus { get; set; } public float TimerRatio { get; set; } }
        public delegate void ShowTimerDelegate(float time);
        public delegate void MOBAKillNotificationDelegate(CharacterComponent killer, CharacterComponent dead);
        public delegate void MOBATeamScoreDelegate(int playerScore, int enemyScore);
        public delegate void SocialHUBIconDelegate(string iconPath, string text, out BitmapData diffuse, out BitmapData alpha);
        public delegate void ShowPopupDelegate(string title, string message, bool allowClose, List<ButtonAction> actions, string icon, bool dismissAfter);
        public delegate void ShowThrobberDelegate(bool isVisible, string key, bool alwaysVisible = true);

        public static string recordFpsName { get; set; }
        public static Vector2 MenuBitmapTextureCacheSize { get; set; } = new Vector2(2048, 2048);
        public ShowPopupDelegate OnShowErrorPopup { get; set; }
        public ShowPopupDelegate OnShowDebugPopup { get; set; }
        public ShowThrobberDelegate OnShowThrobber { get; set; }
        public Action OnRemoveParty { get; set; }
        public Delegate UpdateDebugText { get; set; }
        public Action<string> RemoveDebugText { get; set; }
        public Func<string, bool> UpdateFPSText { get; set; }

        public event EventHandler<ChangeAutomodeAvailabilityEventArgs> ChangeAutomodeAvailabilityEvent;
        public event EventHandler<GameObject> CharacterChangedEvent;
        public event EventHandler<CharacterIntroEventArgs> CharacterIntroEvent;
        public event EventHandler<ErrorMessageEventArgs> ErrorMessageEvent;
        public event EventHandler<FadeInFadeOutEventArgs> FadeInFadeOutEvent;
        public event SocialHUBIconDelegate GetSocialHUBIconUIBitmap;
        public event EventHandler<KeyPressEventArgs> KeyPressedEvent;
        public event MOBAKillNotificationDelegate MOBAKillNotificationEvent;
        public event MOBATeamScoreDelegate MOBATeamScoreChanged;
        public event ShowTimerDelegate OnShowTimer;
        public event EventHandler<MainLoop.Orientation> OrientationChangedEvent;
        public event EventHandler<PlayerCharacterInfoUpdateEventArgs> PlayerCharacterInfoUpdateEvent;
        public event Action<object> RemoveSocialHUBLeaderboardName;
        public event EventHandler<EncounterStartEventArgs> ShowEncounterStartEvent;
        public event EventHandler<ResultScreenEventArgs> ShowResultScreenEvent;
        public event EventHandler<SkillInfoUpdateEventArgs> SkillInfoUpdateEvent;
        public event EventHandler<SkillUsedByAIEventArgs> SkillUsedByAIEvent;
        public event EventHandler<SocialHUBChestStatusEventArgs> SocialHUBChestStatusEvent;
        public event EventHandler<string> SocialHUBRequestMenuEvent;
        public event EventHandler<SkipTransitionEventArgs> TransitionBeginEvent;
        public event EventHandler TransitionEndEvent;
        public event EventHandler<UpdateCharacterComboEventArgs> UpdateCharacterComboEvent;
        public event Func<object, string, Vector2, bool> UpdateSocialHUBLeaderboardName;

        bool automode;
        public static bool CanLockSkills { get; set; } = true;
        public bool IsAutomodeAvailable { get; set; } = true;
        public bool IsAutomodeEnabled() => automode;
        public bool IsAutoModeEnabled() => automode;
        public bool IsAutomodeUnlocked() => IsAutomodeAvailable;
        public void ToggleAutomode() { if (IsAutomodeAvailable) automode = !automode; }
        public bool IsTacticalModeEnabled() => World?.GetGlobalComponent<TacticalModeComponent>()?.IsTacticalModeEnabled ?? false;
        public bool ShouldFocusFire() => false;
        public bool ShouldUpdateSkills() => true;
        public bool IsEnableFPSMeasure() => false;
        public void StartMeasureFPS() { }
        public void OnHUDReady() { }
        public string GetCurrentMissionObjectiveString() => World?.GetProfile()?.PreMissionState == null ? "" : "mission.objective_defeat_all";
        public GameObject GetPlayerObject() => World?.EnumerateActiveComponents<PlayerComponent>().FirstOrDefault(p => p.IsLocalPlayer)?.GameObject;
        public void OnSkipTransition(string transitionId) => TransitionEndEvent?.Invoke(this, EventArgs.Empty);
        public void OnPressSocialHUBFeature(string feature) => SocialHUBRequestMenuEvent?.Invoke(this, feature);
        public void DispatchSocialHubPushMenu() { }

        /// <summary>Ends the running mission through the profile and shows the result screen.</summary>
        public void ShowResultScreen(MissionResult.Status status, bool playAnimation)
        {
            var profile = World?.GetProfile();
            profile?.EndMission(status, false, null);
            ShowResultScreenEvent?.Invoke(this, new ResultScreenEventArgs { GameResult = status == MissionResult.Status.Victory ? ResultScreenEventArgs.Result.Victory : ResultScreenEventArgs.Result.Defeat, PlayAnimation = playAnimation });
        }

        bool gaveUp;
        /// <summary>The host ends the mission on its next update, not within the HUD's call.</summary>
        public void PlayerGiveUp() => gaveUp = true;
        public override void OnUpdate()
        {
            if (!gaveUp) return;
            gaveUp = false;
            ShowResultScreen(MissionResult.Status.Retreat, true);
        }
    }

    public partial class HudGamepadComponent : Component
    {
        public enum HudSkillButtonId { Attack, SKILL_1, SKILL_2, SKILL_3, Active1, Active2, Active3, Spell4Button, Spell5Button, PICK_UP }
        public bool IsInCancelZone { get; set; }
        public bool IsInLockZone { get; set; }
        public Vector2 LastTouch { get; private set; }
        public void ScreenTouch(Vector2 position, bool down) => LastTouch = position;
        public void MOBACameraDragZone(Vector2 position, bool down) => LastTouch = position;
        public void UpdateJoystickButton(Vector2 ratio, bool dragging) { }
        public string SelectedCharacter { get; private set; }
        public void OnSwitchCharacter(string characterId) => SelectedCharacter = characterId;
    }

    public class MainMenuRoomComponent : Component
    {
        public enum RoomBackgroundType { Default, Clouds, FullScreenScene, Global, VisualNovel, NG2GenericButtonEnv }
        readonly Dictionary<int, string> spawned = new Dictionary<int, string>();
        public RoomBackgroundType BackgroundType { get; set; }
        public bool IsCurrent { get; private set; }
        public IReadOnlyDictionary<int, string> Spawned => spawned;
        public static void SetupSkinAndVFXForMenuHierarchy(GameObject gameObject, bool menu) { }
        public void SetAsCurrent() => IsCurrent = true;
        public void DeactivateRoom() { IsCurrent = false; spawned.Clear(); }
        public void SpawnCharacterAt(int position, string heroId, MorphemeMessage? message) => spawned[position] = heroId;
        public void UnspawnCharacterAt(int position) => spawned.Remove(position);
        public void PlayAnimationAt(int position, MorphemeMessage animation) { }
        public void RotatePositionAt(int position, float deltaX) { }
        public void AddOffsetAt(int position, Vector3 offset) { }
        public void ChangeBackgroundImage(string path, float offsetY) { }
        public void ChangeBackgroundScene(string scene) { }
        public void PlayCameraAnimation(string clip, bool loop) { }
        public void PauseCameraAnimation() { }
        public void ResumeCameraAnimation() { }
        public Task<GameObject> SpawnVFXAtPosition(int position, string templatePath) => Task.FromResult(SpawnVFX(templatePath));
        public Task<GameObject> SpawnVFXAtPosition(Vector3 position, string templatePath) => Task.FromResult(SpawnVFX(templatePath));
        /// <summary>A VFX template becomes a child object with its animator, as the engine's template loader gives it.</summary>
        GameObject SpawnVFX(string templatePath)
        {
            var go = GameObject?.AddChild(templatePath);
            go?.AddComponent<EmbeddedAnimatorComponent>();
            return go;
        }
    }

    public partial class MinimapComponent : Component
    {
        public class MinimapCharacter { public CharacterComponent Character { get; set; } public Vector2 Position { get; set; } public Rotation Rotation { get; set; } }
        public struct Rotation { public float Degrees { get; set; } }
        public Action<List<MinimapCharacter>> UpdateMinimap { get; set; }
    }

    public class OffScreenMarkersComponent : Component
    {
        public class OffscreenMarker { public OffscreenMarkerType Type { get; set; } public OffscreenMarkerHealthDescription HealthDescription { get; set; } public string ImagePath { get; set; } public Vector2 ScreenPosition { get; set; } public bool Visible { get; set; } public object Data { get; set; } }
        public Action<GameObject, OffscreenMarker> UpdateOffScreenMarker { get; set; }
        public Action<GameObject> RemoveOffScreenMarker { get; set; }
    }

    public class PingComponent : Component
    {
        public class MOBAPingEventArgs : EventArgs { public MOBAPingType PingType { get; set; } public Vector2 PingPosition { get; set; } }
        public event EventHandler<MOBAPingEventArgs> MOBAPingEvent;
        /// <summary>The game answers the attack, defend and rally commands with the click pings the minimap draws for them; other pings as sent.</summary>
        public void RequestMinimapPing(MOBAPingType type, Vector2 position) => MOBAPingEvent?.Invoke(this, new MOBAPingEventArgs { PingType = type == MOBAPingType.AreaAttack ? MOBAPingType.PING_CLICK_ATTACK : type == MOBAPingType.AreaDefence ? MOBAPingType.PING_CLICK_DEFEND : type == MOBAPingType.Position ? MOBAPingType.PING_CLICK_RALLY : type, PingPosition = position });
    }

    public class PlayerPartySpawnerComponent : Component
    {
        public void StartLevelWithLoadout(string levelPath, string gameMode, List<HeroDef> heroes) => World?.GetProfile()?.LoadLevelTransaction(levelPath);
        public void StartMOBAGame() => World?.GetProfile()?.LoadLevelTransaction(World.GetGlobalComponent<MissionComponent>()?.BattleLevelPath ?? "battle");
    }

    public class PotionManagerComponent : Component
    {
        public Dictionary<string, int> Potions { get; set; } = new Dictionary<string, int>();
        public bool CanUsePotions => !IsInCooldown && Potions.Values.Any(v => v > 0);
        public bool IsInCooldown => RemainingCooldown > Time.Zero;
        public Time RemainingCooldown { get; set; }
        public event EventHandler PotionsChangedEvent;
        public int GetCurrentPotionAmount(string id) => Potions.TryGetValue(id ?? "", out var v) ? v : 0;
        public bool SpendPotions(string id, int amount)
        {
            if (GetCurrentPotionAmount(id) < amount || IsInCooldown) return false;
            Potions[id] -= amount;
            PotionsChangedEvent?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    public class TacticalModeComponent : Component
    {
        public bool IsTacticalModeEnabled { get; private set; }
        public bool Paused { get; private set; }
        public event EventHandler TacticalModeDisabledEvent;
        /// <summary>Whether the battle's level (levels.json TacticalMode) offers tactical mode.</summary>
        public bool IsAvailable() => World?.GetGlobalComponent<MissionComponent>() is MissionComponent mc && mc.CurrentLevelDescriptor is LevelDescriptor d && mc.GetLevelData(d.LevelType, d.Scenario, d.Mission)?.TacticalMode == true;
        public bool EnterTacticalMode() { IsTacticalModeEnabled = true; return true; }
        public void ExitTacticalMode() { IsTacticalModeEnabled = false; TacticalModeDisabledEvent?.Invoke(this, EventArgs.Empty); }
        public void PauseInTacticalMode() => Paused = true;
        public void PlayInTacticalMode() => Paused = false;
    }

    public class GameSpeedComponent : Component { public float BaseSpeed { get; set; } = 1f; }
    public class GameplayComponent : Component { public GameMode GameMode { get; set; } = GameMode.SINGLE_PLAYER_CAMPAIGN; }
    public class SocialHUBRoomComponent : Component { public event EventHandler<string> EnteredLeaderboardSectionEvent; public event EventHandler ExitedLeaderboardSectionEvent; }
    public class StarComponent { public enum StarType { Regular, Awakened, Weak } }
    public class GameCrashlyticsComponent : Component { public const string kCurrentMenu = "current_menu"; }
    public class GameLocalizationFormatterComponent : LocalizationFormatterComponent { public static bool CheckTurkishCharacters { get; set; } }

    public class GameInputManagerComponent : Component
    {
        readonly Dictionary<Keyboard.Key, List<Action>> listeners = new Dictionary<Keyboard.Key, List<Action>>();
        public void AddKeyReleaseListener(Action listener, Keyboard.Key key) { if (!listeners.TryGetValue(key, out var l)) listeners[key] = l = new List<Action>(); l.Add(listener); }
        public void RemoveKeyReleaseListener(Action listener, Keyboard.Key key) { if (listeners.TryGetValue(key, out var l)) l.Remove(listener); }
        public void ReleaseKey(Keyboard.Key key) { if (listeners.TryGetValue(key, out var l)) foreach (var a in l.ToList()) a(); }
        protected override void OnCreate() { Keyboard.KeyReleased += ReleaseKey; }
        protected override void OnDestroy() { Keyboard.KeyReleased -= ReleaseKey; }
    }

    public class GameLegacyPerformanceProfileComponent : Component
    {
        /// <summary>The device's own generation (profile.json "Device"); power saving overwrites it while on.</summary>
        public LegacyPerformanceProfileComponent.Generation Generation { get; set; } = LegacyPerformanceProfileComponent.Generation.Gen6;
        LegacyPerformanceProfileComponent.Generation? overwrite;
        public LegacyPerformanceProfileComponent.Generation CurrentGeneration => overwrite ?? Generation;
        public void SetCurrentGeneration(LegacyPerformanceProfileComponent.Generation generation) => overwrite = generation;
        public void RemoveOverwriteGeneration() => overwrite = null;
    }

    public class LegacyPerformanceProfileComponent { public enum Generation { Gen4, Gen5, Gen6, Gen7, Gen8 } }

    public class GraphicsSettingsComponent : Component
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object> { { "graphicsPreset", 1 }, { "renderTargetSizeScale", 1f } };
        readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        public bool isConfigFileAvailable { get; set; }
        public object UserExternalSettings { get; set; } = new Dictionary<string, Dictionary<string, object>> { { "externalSettings", new Dictionary<string, object>() } };
        public string DeviceGPUName { get; set; } = "software";
        public string DeviceProfile { get; set; } = "default";
        public int DevicePhysicalPixelWidth { get; set; } = 1920;
        public int DevicePhysicalPixelHeight { get; set; } = 1080;
        public object GetValue(string name) => values.TryGetValue(name, out var v) ? v : null;
        public void SetValue(string name, object value) => values[name] = value;
        public void InputGraphicsSettings(Dictionary<string, object> settings) { foreach (var s in settings ?? new Dictionary<string, object>()) values[s.Key] = s.Value; }
        public void LoadUserSettings() { foreach (var s in saved) values[s.Key] = s.Value; }
        public void SaveUserSettingsToFile() { foreach (var v in values) saved[v.Key] = v.Value; }
        public void ResetSettings() { values["graphicsPreset"] = 1; values["renderTargetSizeScale"] = 1f; }
    }
}
