// Stand-in of the game host: plays a solo or arena battle level from the data (the started mission's team against the
// difficulty's loadout or the arena opponent's defense; health, attack, defense and speed from the heroes' stats, skills
// with their cooldown and power) and raises the HUD events. Enemies attack on their own; the team acts through the HUD
// (attack and skill buttons on the selected champion, or auto mode); the side whose champions all fall loses.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Game
{
    public partial class HudComponent
    {
        public bool IsListened => PlayerCharacterInfoUpdateEvent != null;
        public void UpdatePlayerCharacterInfo(GameObject character) => PlayerCharacterInfoUpdateEvent?.Invoke(this, new PlayerCharacterInfoUpdateEventArgs { id = character.Name, playerCharacter = character });
        public void UpdateSkillInfo(SkillComponent.SkillHudPositionId position, SkillComponent.SkillState skill, bool characterSwitch) => SkillInfoUpdateEvent?.Invoke(this, new SkillInfoUpdateEventArgs { HudPosition = position, SkillToUpdate = skill, CharacterSwitch = characterSwitch });
        public void ChangeAutomodeAvailability(bool available) => ChangeAutomodeAvailabilityEvent?.Invoke(this, new ChangeAutomodeAvailabilityEventArgs { IsAvailable = available });
        public void ChangeCharacter(GameObject character) => CharacterChangedEvent?.Invoke(this, character);
        public void NotifySkillUsedByAI(SkillComponent.SkillHudPositionId position) => SkillUsedByAIEvent?.Invoke(this, new SkillUsedByAIEventArgs { HudPosition = position });
        public void NotifyMOBAKill(CharacterComponent killer, CharacterComponent dead, int playerScore, int enemyScore)
        {
            MOBAKillNotificationEvent?.Invoke(killer, dead);
            MOBATeamScoreChanged?.Invoke(playerScore, enemyScore);
        }
    }

    public partial class HudGamepadComponent
    {
        /// <summary>A skill button released outside the cancel zone uses the selected champion's skill.</summary>
        public void UpdateSkillButton(HudSkillButtonId id, Vector2 ratio, bool dragging, bool disabled)
        {
            if (!dragging && !disabled && !IsInCancelZone) World?.SceneComponents?.GetChildByName("UI", false)?.GetComponent<BattleComponent>()?.UseSkill(id);
        }
    }

    public class BattleComponent : Component
    {
        public class Fighter
        {
            public CharacterComponent Character { get; set; }
            public bool IsAlly { get; set; }
            public float Attack { get; set; }
            public float Defense { get; set; }
            /// <summary>Seconds between two attacks: 100 speed attacks once a second.</summary>
            public float AttackInterval { get; set; }
            public float NextAttack { get; set; }
            public List<SkillComponent.SkillState> Skills { get; } = new List<SkillComponent.SkillState>();
            public Dictionary<SkillComponent.SkillState, float> Cooldowns { get; } = new Dictionary<SkillComponent.SkillState, float>();
            public GameObject GameObject => Character.GameObject;
            public bool Alive => Character.Health.Alive;
            /// <summary>A MOBA player the player does not control: it fights on its own.</summary>
            public bool IsBot { get; set; }
        }

        static readonly SkillComponent.SkillHudPositionId[] HudSkills = { SkillComponent.SkillHudPositionId.SKILL_1, SkillComponent.SkillHudPositionId.SKILL_2, SkillComponent.SkillHudPositionId.SKILL_3 };

        public List<Fighter> Allies { get; } = new List<Fighter>();
        public List<Fighter> Enemies { get; } = new List<Fighter>();
        public Fighter Selected { get; private set; }
        public bool IsStarted { get; private set; }
        public bool IsMoba { get; private set; }
        public MissionResult.Status? Result { get; private set; }
        public float PotionHealPercent { get; set; }
        float time;
        int potions;

        HudComponent Hud => GameObject.GetComponent<HudComponent>();
        HudHealthBarsComponent HealthBars => GameObject.GetComponent<HudHealthBarsComponent>();
        HudGamepadComponent Gamepad => GameObject.GetComponent<HudGamepadComponent>();
        GameDatabase Database => World.GetGameDatabase();

        /// <summary>
        /// Builds the battle of the started mission under the scene's "UI" object (where the HUD looks for the HUD,
        /// gamepad and health bar components) and adds the global battle components the HUD reads.
        /// </summary>
        public static BattleComponent Build(World world)
        {
            foreach (var type in new[] { typeof(ControlModeManager), typeof(TacticalModeComponent), typeof(CombatTextAnimationComponent), typeof(OffScreenMarkersComponent), typeof(PotionManagerComponent) })
            {
                if (!world.AllComponents.Any(c => c.GetType() == type)) world.AddGlobalComponent(type);
            }
            var profile = world.GetProfile();
            var state = profile?.PreMissionState;
            var matchmaking = world.GetGlobalComponent<GameMatchmakingComponent>();
            bool moba = matchmaking?.IsMatchStarting == true;
            world.GetGlobalComponent<GameplayComponent>().GameMode = moba ? GameMode.Moba : GameMode.SINGLE_PLAYER_CAMPAIGN;
            var ui = world.SceneComponents.AddChild("UI");
            ui.AddComponent<HudGamepadComponent>();
            ui.AddComponent<HudHealthBarsComponent>();
            ui.AddComponent<HudComponent>();
            ui.AddComponent<MainCharacterHudInterfaceComponent>();
            var battle = ui.AddComponent<BattleComponent>();
            var db = world.GetGameDatabase();
            if (moba)
            {
                // The match of the lobby: the player's picked champion, the other players' picks, each side's players.
                matchmaking.IsMatchStarting = false;
                battle.IsMoba = true;
                var multiplayer = world.GetGlobalComponent<MultiplayerComponent>();
                multiplayer.Players = new List<PlayerComponent>();
                var pick = int.TryParse(world.GetGlobalComponent<GameClientComponent>()?.MobaChampion, out var uid) ? profile?.GetHero(uid) : null;
                foreach (var p in matchmaking.Players.OrderBy(p => p.IsBot))
                {
                    bool me = !p.IsBot;
                    var def = me && pick != null ? db.MakeHeroDef(pick.HeroID, pick.Star, pick.Level) : db.MakeHeroDef(p.SelectedHeroId, p.SelectedHeroStar, p.SelectedHeroLevel);
                    var fighter = battle.Add(p.Team == "Player", def.HeroID, def, me ? pick?.Skillups : null);
                    var player = fighter.GameObject.GetComponent<PlayerComponent>() ?? fighter.GameObject.AddComponent<PlayerComponent>();
                    player.Character = fighter.Character;
                    player.Faction = fighter.Character.Faction;
                    player.FedId = p.Id;
                    player.PlayerName = p.Name;
                    player.Level = p.Level;
                    player.IsLocalPlayer = me;
                    fighter.IsBot = !me;
                    multiplayer.Players.Add(player);
                    if (me) multiplayer.MyPlayer = player;
                }
                matchmaking.Players.Clear();
                battle.Selected = battle.Allies.FirstOrDefault(a => !a.IsBot);
                return battle;
            }
            if (state == null) return battle;

            var loadout = profile.GetLoadout(profile.MakeLoadoutName(state.LevelType, state.Scenario, ""));
            var team = loadout?.TeamIds ?? new List<int>();
            // -2 is the slot of the friend's lent champion (Loadout.FriendFedId).
            foreach (var hero in team.Select(id => id == -2 ? profile.GetChampionLending(loadout.FriendFedId) : profile.GetHero(id)).Where(h => h != null))
            {
                battle.Add(true, hero.HeroID, db.MakeHeroDef(hero.HeroID, hero.Star, hero.Level), hero.Skillups);
            }

            var potions = world.GetGlobalComponent<PotionManagerComponent>();
            potions.Potions = new Dictionary<string, int>();
            if (state.LevelType == LevelType.Arena)
            {
                var opponent = profile.ArenaOpponentList?.FirstOrDefault(o => o.FedId == profile.SelectedArenaOpponent)?.ArenaOpponentInfo;
                foreach (var hero in opponent?.HeroesDefenseList ?? new List<LoadoutDataSimplified>())
                {
                    battle.Add(false, hero.ChampionID, db.MakeHeroDef(hero.ChampionID, hero.Tier, hero.Level), null);
                }
            }
            else
            {
                var level = world.GetGlobalComponent<MissionComponent>()?.GetLevelData(state.LevelType, state.Scenario, state.Mission);
                var difficulty = level?.Difficulties.FirstOrDefault(d => d.Level == state.Difficulty) ?? level?.Difficulties.FirstOrDefault();
                foreach (var enemy in difficulty?.Loadouts ?? new List<LoadoutData>())
                {
                    battle.Add(false, enemy.ChampionID, db.MakeHeroDef(enemy.ChampionID, enemy.ZeroBasedTier, enemy.ZeroBasedLevel), null);
                }
                foreach (var p in difficulty?.Potions ?? new Dictionary<string, int>()) potions.Potions[p.Key] = p.Value;
                battle.PotionHealPercent = difficulty?.PotionHealPercent ?? 0;
            }
            battle.Selected = battle.Allies.FirstOrDefault();
            return battle;
        }

        Fighter Add(bool ally, string heroId, HeroDef def, Dictionary<string, SkillInstance> skillups)
        {
            var data = Database?.GetHeroData(heroId);
            var list = ally ? Allies : Enemies;
            var go = World.SceneComponents.AddChild((ally ? "ally_" : "enemy_") + (list.Count + 1) + "_" + heroId);
            var character = go.AddComponent<CharacterComponent>();
            go.AddComponent<BuffComponent>();
            character.HeroID = heroId;
            character.Element = data?.Element ?? Element.NEUTRAL;
            character.IsChampion = true;
            character.IsPlayer = ally;
            character.Faction = new CharacterComponent.FactionInfo { Name = ally ? "player" : "enemy", IsPlayerFaction = ally, IsAlly = ally };
            character.SpawnInfo = new CharacterComponent.SpawnInfoData { ZeroBasedLevel = def.Level, ZeroBasedStar = def.Star };
            character.Health.Max = character.Health.Amount = Math.Max(1, def.BaseStats[Stats.Type.MaxHealth]);
            var fighter = new Fighter
            {
                Character = character,
                IsAlly = ally,
                Attack = def.BaseStats[Stats.Type.Attack],
                Defense = def.BaseStats[Stats.Type.Defense],
                AttackInterval = 100f / Math.Max(1f, def.BaseStats[Stats.Type.Speed]),
            };
            fighter.NextAttack = fighter.AttackInterval;
            // The basic attack, then the hero's active skills in the HUD's skill slots.
            var skills = new List<KeyValuePair<SkillComponent.SkillHudPositionId, SkillData>>();
            if (data != null && data.Skills.TryGetValue(SkillComponent.SkillHudPositionId.BasicAttack, out var basic)) skills.Add(new KeyValuePair<SkillComponent.SkillHudPositionId, SkillData>(SkillComponent.SkillHudPositionId.BasicAttack, basic));
            foreach (var s in (data?.Skills ?? new Dictionary<SkillComponent.SkillHudPositionId, SkillData>()).Where(s => s.Key != SkillComponent.SkillHudPositionId.BasicAttack && !s.Value.IsLeaderSkill).Take(HudSkills.Length).Select((s, i) => new { s.Value, i }))
            {
                skills.Add(new KeyValuePair<SkillComponent.SkillHudPositionId, SkillData>(HudSkills[s.i], s.Value));
            }
            foreach (var s in skills)
            {
                var skill = new SkillComponent.SkillState { SkillID = s.Value.SkillID, IconPath = s.Value.IconPath, SkillHudPosition = s.Key, SkillOwner = character, SkillType = SkillComponent.Type.Active, AutoAttack = s.Key == SkillComponent.SkillHudPositionId.BasicAttack, EffectiveCooldown = s.Value.Cooldown };
                fighter.Skills.Add(skill);
                fighter.Cooldowns[skill] = 0f;
            }
            if (ally)
            {
                var player = go.AddComponent<PlayerComponent>();
                player.Character = character;
                player.Faction = character.Faction;
                player.Level = def.Level;
                player.IsLocalPlayer = Allies.Count == 0;
                foreach (var up in skillups ?? new Dictionary<string, SkillInstance>()) GameObject.GetComponent<MainCharacterHudInterfaceComponent>().SkillLevels[up.Value.SkillID ?? up.Key] = up.Value.Level;
            }
            list.Add(fighter);
            return fighter;
        }

        Vector2 ScreenPosition(Fighter f)
        {
            var list = f.IsAlly ? Allies : Enemies;
            // Screen positions are ratios of the screen: the team on the left, the enemies on the right.
            return new Vector2(f.IsAlly ? 0.25f : 0.75f, 0.3f + 0.2f * list.IndexOf(f));
        }

        HealthBarInfoChangedEventArgs HealthBarInfo<T>(Fighter f, T args, List<CombatText> texts = null) where T : HealthBarInfoChangedEventArgs
        {
            args.Owner = f.GameObject;
            args.HealthBarVisible = f.Alive;
            args.BuffIconsVisible = true;
            args.UpdateInfo = new HealthBarUpdateInfo
            {
                HealthBarType = f.IsAlly ? HudHealthBarsComponent.HealthBarType.PlayerCharacter : HudHealthBarsComponent.HealthBarType.HEALTHBAR_STANDARD,
                CharacterRole = f.IsAlly ? CharacterRole.Ally : CharacterRole.Enemy,
                HealthAmount = f.Character.Health.Amount,
                MaxHealth = f.Character.Health.Max,
                CharacterScreenPos = ScreenPosition(f),
                HealthBarScreenPos = ScreenPosition(f) - new Vector2(0f, 0.1f),
                Damageable = f.Character,
                BuffsToUpdate = f.Character.Buff,
                CombatTexts = texts ?? new List<CombatText>(),
            };
            return args;
        }

        /// <summary>Introduces the fighters to the HUD once it listens: health bars, portraits, the selected champion's skills.</summary>
        void Begin()
        {
            var hud = Hud;
            IsStarted = true;
            foreach (var f in Allies.Concat(Enemies)) HealthBars.Register((HealthBarRegisterEventArgs)HealthBarInfo(f, new HealthBarRegisterEventArgs { IsNew = true }));
            foreach (var f in Allies) Hud.UpdatePlayerCharacterInfo(f.GameObject);
            potions = World.GetGlobalComponent<PotionManagerComponent>().GetCurrentPotionAmount("HealthPotion");
            World.GetGlobalComponent<PotionManagerComponent>().PotionsChangedEvent += PotionsChanged;
            // A result shown another way (the player gave up) ends the fight too.
            Hud.ShowResultScreenEvent += (sender, e) => Result = Result ?? (e.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory ? MissionResult.Status.Victory : MissionResult.Status.Retreat);
            if (Selected != null) Select(Selected);
            hud.ChangeAutomodeAvailability(hud.IsAutomodeAvailable);
        }

        void Select(Fighter f)
        {
            Selected = f;
            foreach (var a in Allies) a.GameObject.GetComponent<PlayerComponent>().IsLocalPlayer = a == f;
            foreach (var position in HudSkills.Prepend(SkillComponent.SkillHudPositionId.BasicAttack))
            {
                Hud.UpdateSkillInfo(position, f.Skills.FirstOrDefault(s => s.SkillHudPosition == position), true);
            }
            Hud.ChangeCharacter(f.GameObject);
        }

        public override void OnUpdate()
        {
            var hud = Hud;
            if (Result.HasValue || hud == null || Allies.Count == 0) return;
            if (!IsStarted)
            {
                if (hud.IsListened) Begin();
                return;
            }
            if (World.GetGlobalComponent<TacticalModeComponent>()?.Paused == true) return;
            float dt = (float)(World.DeltaTime.Milliseconds / 1000.0) * (World.GetGlobalComponent<GameSpeedComponent>()?.BaseSpeed ?? 1f);
            time += dt;

            var chosen = Allies.FirstOrDefault(a => a.Alive && a.GameObject.Name == Gamepad?.SelectedCharacter);
            if (chosen != null && chosen != Selected) Select(chosen);

            foreach (var f in Allies)
            {
                foreach (var skill in f.Skills.ToList())
                {
                    if (f.Cooldowns[skill] <= 0f) continue;
                    f.Cooldowns[skill] = Math.Max(0f, f.Cooldowns[skill] - dt);
                    skill.CooldownRemainingTimeRatio = skill.EffectiveCooldown <= 0f ? 0f : f.Cooldowns[skill] / skill.EffectiveCooldown;
                    if (f == Selected) hud.UpdateSkillInfo(skill.SkillHudPosition, skill, false);
                }
            }
            foreach (var enemy in Enemies.Where(e => e.Alive))
            {
                if (time < enemy.NextAttack) continue;
                enemy.NextAttack += enemy.AttackInterval;
                var target = Allies.FirstOrDefault(a => a.Alive);
                if (target != null) Hit(enemy, target, 1f);
            }
            if (IsMoba)
            {
                var multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
                multiplayer.GameTime = Time.FromMilliseconds(time * 1000f);
            }
            {
                foreach (var ally in Allies.Where(a => a.Alive && (a.IsBot || hud.IsAutomodeEnabled())))
                {
                    var ready = ally.Skills.FirstOrDefault(s => !s.IsAutoAttack() && ally.Cooldowns[s] <= 0f);
                    if (ready != null)
                    {
                        Cast(ally, ready);
                        if (ally == Selected) hud.NotifySkillUsedByAI(ready.SkillHudPosition);
                    }
                    else if (time >= ally.NextAttack)
                    {
                        ally.NextAttack = time + ally.AttackInterval;
                        var target = Enemies.FirstOrDefault(e => e.Alive);
                        if (target != null) Hit(ally, target, 1f);
                    }
                }
            }
            CheckEnd();
        }

        /// <summary>The selected champion uses the skill of the button (the attack button is its basic attack, ready again after its attack interval).</summary>
        public void UseSkill(HudGamepadComponent.HudSkillButtonId id)
        {
            if (!IsStarted || Result.HasValue || Selected == null || !Selected.Alive || World.Paused) return;
            var position = id == HudGamepadComponent.HudSkillButtonId.Active1 || id == HudGamepadComponent.HudSkillButtonId.SKILL_1 ? SkillComponent.SkillHudPositionId.SKILL_1
                : id == HudGamepadComponent.HudSkillButtonId.Active2 || id == HudGamepadComponent.HudSkillButtonId.SKILL_2 ? SkillComponent.SkillHudPositionId.SKILL_2
                : id == HudGamepadComponent.HudSkillButtonId.Active3 || id == HudGamepadComponent.HudSkillButtonId.SKILL_3 ? SkillComponent.SkillHudPositionId.SKILL_3
                : SkillComponent.SkillHudPositionId.BasicAttack;
            var skill = Selected.Skills.FirstOrDefault(s => s.SkillHudPosition == position);
            if (skill == null || Selected.Cooldowns[skill] > 0f) return;
            Cast(Selected, skill);
            CheckEnd();
        }

        void Cast(Fighter f, SkillComponent.SkillState skill)
        {
            var data = Database?.GetSkillData(skill.SkillID);
            f.Cooldowns[skill] = skill.IsAutoAttack() ? f.AttackInterval : skill.EffectiveCooldown;
            skill.EffectiveCooldown = skill.IsAutoAttack() ? f.AttackInterval : skill.EffectiveCooldown;
            skill.CooldownRemainingTimeRatio = f.Cooldowns[skill] > 0f ? 1f : 0f;
            var target = Enemies.FirstOrDefault(e => e.Alive);
            if (target != null) Hit(f, target, data?.Power ?? 1f);
            if (f == Selected) Hud.UpdateSkillInfo(skill.SkillHudPosition, skill, false);
        }

        /// <summary>Damage is the attacker's attack times the skill's power, reduced by the target's defense: 100 defense halves it.</summary>
        void Hit(Fighter attacker, Fighter target, float power)
        {
            float damage = (float)Math.Max(1, Math.Round(attacker.Attack * power * 100f / (100f + target.Defense)));
            target.Character.Health.Amount = Math.Max(0f, target.Character.Health.Amount - damage);
            if (attacker.IsAlly)
            {
                var reports = World.GetGlobalComponent<BattleReportComponent>()?.ChampionReports;
                if (reports != null)
                {
                    if (!reports.TryGetValue(attacker.Character, out var report)) reports[attacker.Character] = report = new BattleReportComponent.ChampionReport();
                    report.Damage += damage;
                }
            }
            var text = new CombatText { Text = damage.ToString(), Type = CombatTextType.SimpleDamage, SourceCharacterRole = attacker.IsAlly ? CharacterRole.Ally : CharacterRole.Enemy, SourceCharacterElement = attacker.Character.Element };
            HealthBars.Update(HealthBarInfo(target, new HealthBarInfoChangedEventArgs(), new List<CombatText> { text }));
            if (!target.Alive) HealthBars.Register((HealthBarRegisterEventArgs)HealthBarInfo(target, new HealthBarRegisterEventArgs { IsNew = false }));
            if (!target.Alive && IsMoba)
            {
                var killer = attacker.GameObject.GetComponent<PlayerComponent>();
                var dead = target.GameObject.GetComponent<PlayerComponent>();
                if (killer != null) killer.Kills++;
                if (dead != null) dead.Deaths++;
                Hud.NotifyMOBAKill(attacker.Character, target.Character, Enemies.Count(e => !e.Alive), Allies.Count(a => !a.Alive));
            }
            if (target.IsAlly)
            {
                Hud.UpdatePlayerCharacterInfo(target.GameObject);
                if (!target.Alive && target == Selected && Allies.Any(a => a.Alive)) Select(Allies.First(a => a.Alive));
            }
        }

        /// <summary>A potion spent through the HUD heals every living champion of the team by the difficulty's percent of its health.</summary>
        void PotionsChanged(object sender, EventArgs e)
        {
            int left = World.GetGlobalComponent<PotionManagerComponent>().GetCurrentPotionAmount("HealthPotion");
            for (int i = left; i < potions; i++)
            {
                foreach (var ally in Allies.Where(a => a.Alive))
                {
                    ally.Character.Health.Amount = Math.Min(ally.Character.Health.Max, ally.Character.Health.Amount + ally.Character.Health.Max * PotionHealPercent / 100f);
                    HealthBars.Update(HealthBarInfo(ally, new HealthBarInfoChangedEventArgs()));
                    Hud.UpdatePlayerCharacterInfo(ally.GameObject);
                }
            }
            potions = left;
        }

        void CheckEnd()
        {
            if (Result.HasValue) return;
            if (Enemies.Count > 0 && Enemies.All(e => !e.Alive)) Result = MissionResult.Status.Victory;
            else if (Allies.All(a => !a.Alive)) Result = MissionResult.Status.Defeat;
            else return;
            if (IsMoba)
            {
                // The match's result: the league score moves by the arena's K rating, the rewards of the result within the weekly cap.
                var data = World.GetGlobalComponent<MOBADataComponent>();
                bool won = Result == MissionResult.Status.Victory;
                var reward = data != null && data.MobaRewards.TryGetValue(won ? "Win" : "Lose", out var r) ? new MOBADataComponent.MobaRewardData { PvPCurrency = r.PvPCurrency, CurrencyAmount = r.CurrencyAmount } : null;
                var profile = World.GetProfile();
                profile?.CheckForMOBACurrencyLimit(data, ref reward);
                int k = World.GetGlobalComponent<ArenaTableComponent>()?.K_Rating ?? 0;
                profile?.AddMobaResult(won ? k : -k, reward);
            }
            Hud.ShowResultScreen(Result.Value, true);
        }

        protected override void OnDestroy()
        {
            var potions = World?.GetGlobalComponent<PotionManagerComponent>();
            if (potions != null) potions.PotionsChangedEvent -= PotionsChanged;
            base.OnDestroy();
        }
    }
}
