/*
 * Shows one reward as a 185 by 195 tile centred on its own origin, with an icon, a champion
 * portrait, a champion shard portrait or a gear card chosen by the reward's type. Assigning
 * RewardVO rebuilds the visible content through RefreshData, which reads UseShopIcon, so that flag
 * has to be set first. Show, ShowIconOnly or PlayAnimation then reveal the holder, which the
 * constructor leaves hidden. PlayAnimation fades and scales the tile in, counts the amount up,
 * flashes a white overlay or brightens the gear card, and keeps touches off until its delay
 * passes. A hold, or a tap when UseTapEvent is set, opens the reward details unless holds are
 * disabled or a tutorial is running. The IFastAccess members and bmn map member names to numeric
 * tokens and read or write the matching field or property, passing other levels to the base class.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GearItem;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Utilities;

using FastToken = Ixtarex.Aspects.FastTokenKey;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Controls.Rewards
{
    using ChampionPortraitItem = UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem;
    public class RewardPortrait : ButtonBase, IFastAccess
    {
        /// <summary>
        /// RewardVo.
        /// </summary>
        private RewardVO _rewardVo;

        /// <summary>
        /// Amount.
        /// </summary>
        private int _amount = 1;

        /// <summary>
        /// mc_portraitHolder.
        /// </summary>
        protected Sprite mc_portraitHolder;

        /// <summary>
        /// Champion Shard Portrait Item.
        /// </summary>
        protected ChampionShardsPortraitItem mc_championShardPortrait;

        /// <summary>
        /// Champion Portrait Item.
        /// </summary>
        protected ChampionPortraitItem mc_championPortrait;

        /// <summary>
        /// textField amount.
        /// </summary>
        protected TextBase tf_amount;

        /// <summary>
        /// Gear type info.
        /// </summary>
        protected GearFullInfoItem mc_gearItem;

        /// <summary>
        /// RewardIcon.
        /// </summary>
        protected BitmapBase mc_rewardIcon;

        /// <summary>
        /// background.
        /// </summary>
        protected Sprite mc_background;

        /// <summary>
        /// frame.
        /// </summary>
        protected Sprite mc_frame;

        /// <summary>
        /// light effect.
        /// </summary>
        protected Sprite mc_light;

        /// <summary>
        /// Reward portrait Vfx Asset.
        /// </summary>
        protected WorldDisplay mc_vfxPortraitGlow;

        /// <summary>
        /// Built on the first call to bmn and then shared by all instances. It maps each member key
        /// to that member's number, from 1 to 21.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<FastToken, int> __FastAccessMap;

        public RewardVO RewardVO
        {
            get
            {
                return _rewardVo;
            }

            set
            {
                // Every assignment rebuilds the displayed content, even if it is the same object.
                // A null reward hides all content and leaves only the frame.
                _rewardVo = value;
                RefreshData();
            }
        }

        public int Amount
        {
            get
            {
                return _amount;
            }

            set
            {
                _amount = value;
                // The text is reformatted on every write, so the tween in PlayAnimation can count
                // the text up by driving this property.
                tf_amount.Text = TextUtilities.FormatNumber(_amount, 4, 2, 1);
            }
        }

        /// <summary>
        /// True if touch event will trigger showing the reward details.
        ///  (E.g essence, hard currency, etc)
        /// </summary>
        public bool UseTapEvent { get; private set; }

        /// <summary>
        /// True if to use Shop Icon. (E.g Xp Boost, Gold Boost)
        /// </summary>
        public bool UseShopIcon { get; set; }

        /// <summary>
        /// Animation Sfx.
        /// </summary>
        public string RewardAnimationSound { get; set; }

        /// <summary>
        /// Determines if the clickable rewards are allowed to show the popup window.
        /// </summary>
        public bool IsHoldDisabled { get; set; }

        /// <summary>
        /// Textfield amount.
        /// </summary>
        public TextBase AmountTextField
        {
            get
            {
                return tf_amount;
            }
        }

        /// <summary>
        /// Exposes the white overlay that PlayAnimation fades out. It sits above every holder child
        /// except the amount text.
        /// </summary>
        public Sprite AssetFlash
        {
            get
            {
                return mc_light;
            }
        }  

        public Sprite AssetIcon
        {
            get
            {
                return mc_rewardIcon;
            }  
        }

        /// <summary>
        /// Children are added to the holder from back to front. The amount text draws above the
        /// white overlay, which draws above the frame, icon, gear, portraits, glow and background.
        /// </summary>
        public RewardPortrait()
        {
            // POrtrait Holder
            mc_portraitHolder = new Sprite();
            mc_portraitHolder.Name = "mc_portraitHolder";
            AddChild(mc_portraitHolder);

            // Background
            mc_background = Draw.DrawRectangle(185, 195, 0);
            mc_background.Name = "mc_background";
            mc_background.Alpha = 0.3f;
            // Shifting by half the size centres the 185 by 195 rectangle on the holder origin, at
            // X = -92.5 and Y = -97.5. The frame, overlay and gear item use the same offset, so
            // the holder scales around the tile's centre.
            mc_background.X = mc_background.Width * -0.5f;
            mc_background.Y = mc_background.Height * -0.5f;
            mc_portraitHolder.AddChild(mc_background);

            // VFX Glow
             mc_vfxPortraitGlow = new WorldDisplay();
            // Empty at construction. PlayAnimation adds the looping effect here, and removal from
            // stage clears it.
            mc_vfxPortraitGlow.Name = "mc_vfxPortraitGlow";
            mc_portraitHolder.AddChild(mc_vfxPortraitGlow);

            // ChampionPortraitItem
            mc_championPortrait = new ChampionPortraitItem();
            mc_championPortrait.Name = "mc_championPortrait";
            mc_championPortrait.Width = 184;
            mc_championPortrait.Height = 195;
            mc_championPortrait.X = 27.8f;
            mc_championPortrait.Y = 30f;
            mc_portraitHolder.AddChild(mc_championPortrait);

            // Champion Shard Portrait
            mc_championShardPortrait = new ChampionShardsPortraitItem();
            mc_championShardPortrait.Name = "mc_championShardPortrait";
            mc_championShardPortrait.ScaleX = 0.95f;
            mc_championShardPortrait.ScaleY = 0.95f;
            mc_championShardPortrait.X = -97;
            mc_championShardPortrait.Y = -95;
            mc_portraitHolder.AddChild(mc_championShardPortrait);

            // GearItem
            mc_gearItem = new GearFullInfoItem();
                        mc_gearItem.Name = "mc_gearItem";
                        mc_gearItem.Width = 184;
                        mc_gearItem.Height = 195;
            mc_gearItem.X = mc_gearItem.Width * -0.5f;
            mc_gearItem.Y = mc_gearItem.Height * -0.5f;
            mc_gearItem.SfxTouchEnd = null;
            mc_portraitHolder.AddChild(mc_gearItem);

            // Icon
            mc_rewardIcon = new BitmapBase();
            mc_rewardIcon.Name = "mc_icon";
            mc_portraitHolder.AddChild(mc_rewardIcon);

            // Frame
            mc_frame = Draw.DrawOutline(185, 195, 0, 0xFFFFFF, 4);
            mc_frame.Name = "mc_frame";
            mc_frame.X = mc_frame.Width * -0.5f;
            mc_frame.Y = mc_frame.Height * -0.5f;
            mc_portraitHolder.AddChild(mc_frame);

            // Fill
            mc_light = Draw.DrawRectangle(185, 195, 0xFFFFFF);
            mc_light.Name = "mc_light";
            mc_light.X = mc_light.Width * -0.5f;
            mc_light.Y = mc_light.Height * -0.5f;
            // With touches off, the overlay covers the tile without becoming a touch target
            // itself.
            mc_light.MouseChildren = false;
            mc_light.MouseEnabled = false;
            mc_portraitHolder.AddChild(mc_light);

            // A newly built portrait draws nothing until Show, ShowIconOnly or the delayed
            // delegate in PlayAnimation makes the holder visible.
            mc_portraitHolder.Visible = false;

            // Amount
            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
                        tf_amount.Width = 184;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 55;
            // An X of -92 with a width of 184 spans -92 to 92, the tile's width. A Y of 140 puts
            // the text below the tile's bottom edge at 97.5.
            tf_amount.X = -92;
            tf_amount.Y = 140;
            tf_amount.Text = "1";
            mc_portraitHolder.AddChild(tf_amount);

            // Sfx
            SfxTouchEnd = null;

            // Change Rect
            HitRect = mc_background.GetBounds(this);

            // Events
            RemovedFromStage += RewardPortraitRemovedFromStage;
        }

        protected override void Init()
        {
            base.Init();

            // The touch handlers are attached in this base-class hook and detached in Destroy, so
            // they are live only between the two.
            TouchHold += TouchHoldHandler;
            TouchTap += TouchTapHandler;
        }

        protected override void Destroy()
        {
            base.Destroy();

            TouchHold -= TouchHoldHandler;
            TouchTap -= TouchTapHandler;
        }

        /// <summary>
        /// Runs on the first removal only, because it unhooks itself. It drops the glow effects
        /// that PlayAnimation added.
        /// </summary>
        private void RewardPortraitRemovedFromStage(object sender, EventArgs e)
        {
            RemovedFromStage -= RewardPortraitRemovedFromStage;
            mc_vfxPortraitGlow.RemoveAllChildren();
          }

        /// <summary>
        /// Plays Animation.
        /// </summary>
        public void PlayAnimation(VFXManager vfxManager, int delay = 0, string sound = null)
        {
            // Glow
            var vfxAsset = vfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_portrait.bdae", VFXManager.ReleaseMode.LAST_LIST);
            // Each call adds one more looping effect instance to the glow holder, which is then
            // scaled to 0.75.
            vfxAsset.UniformScale = 100;
            vfxAsset.Loop = true;
            mc_vfxPortraitGlow.AddChild(vfxAsset);

            mc_vfxPortraitGlow.ScaleX = 0.75f;
            mc_vfxPortraitGlow.ScaleY = 0.75f;

            // Animation
            mc_portraitHolder.Alpha = 0f;
            // The holder starts at alpha 0 and scale 0.6 and eases to alpha 1 and scale 1.2.
            // Back.EaseOut overshoots the target before settling on it.
            mc_portraitHolder.ScaleX = 0.6f;
            mc_portraitHolder.ScaleY = 0.6f;
            // Kept on the instance so the delegate below plays the sound given to this call. Null
            // means no sound.
            RewardAnimationSound = sound;

            // Called by a tween of length delay that animates nothing. It acts as a timer that
            // reveals the holder, and it plays the sound only when the portrait sits under a Root.
            TweenDelegate fDelegate = (ITween tween, object param) =>
                {
                    mc_portraitHolder.Visible = true;
                    if (Root != null && RewardAnimationSound != null)
                    {
                        Root.GetBridge<SoundBridge>().PlaySFX(RewardAnimationSound);
                    }
                };
            TweenMax.To(mc_portraitHolder, 400, new { Delay = delay, Alpha = 1f, ScaleX = 1.2f, ScaleY = 1.2f, Ease = new EaseDelegate(Back.EaseOut) });

            // Play Light Animation
            if (_rewardVo.Type != RewardType.RefillEnergy && _rewardVo.Type != RewardType.EnergyMaxUp && _rewardVo.Amount != 0)
            {
                // Tweening the Amount property counts the text from its current value to the
                // reward's amount, through the setter. Refill and max-up rewards are skipped
                // because RefreshData placed a label in the text. A zero amount is skipped, so the
                // text keeps its current value.
                TweenMax.To(
                    this,
                    500,
                    new { Delay = delay, Amount = _rewardVo.Amount });
            }

            if (RewardVO.Type == RewardType.Gear)
            {
                // Gear content starts at full brightness and eases back to normal over 1000. This
                // takes the place of the white overlay, which RefreshData hid for gear.
                TweenMax.From(
                    mc_gearItem.Content,
                    1000,
                    new { Delay = delay, Brightness = 1f });
            }
            else
            {
                // Other rewards start with the white overlay fully covering the tile and fade it
                // to transparent over 1300, which gives a flash.
                TweenMax.To(
                    mc_light,
                    1300,
                    new { Delay = delay, Alpha = 0 });
            }

            // Call Delegate
            TweenMax.To(this, delay, new { OnComplete = fDelegate });

            // Alpha
            TweenMax.From(
                tf_amount,
                500,
                new { Delay = delay, Alpha = 0.5f });

            // Touches stay off during the delay, so the reward cannot be held or tapped before it
            // appears. The second timer below turns them back on.
            MouseEnabled = false;
            TweenDelegate enableMouseDelegate = (ITween tween, object param) =>
                {
                    MouseEnabled = true;
                };

            // Only this timer is given _cancellationToken.
            TweenMax.To(this, delay, new { OnComplete = enableMouseDelegate }, cancellationToken: _cancellationToken);
        }

        public override void Show()
        {
            // Reveals the tile at once, with no tween. The overlay is hidden because, without the
            // fade tween, it would cover the tile in solid white.
            mc_portraitHolder.Visible = true;
            mc_light.Visible = false;

            // Refill energy shows a label instead of a count, and max-energy keeps the label set
            // during refresh. Every other type shows its amount directly, without animation.
            if (_rewardVo.Type == RewardType.RefillEnergy)
            {
                tf_amount.Text = "MAX";
            }
            else if (_rewardVo.Type != RewardType.EnergyMaxUp)
            {
                Amount = _rewardVo.Amount;
            }
        }

        /// <summary>
        /// Shows Icon Only.
        /// </summary>
        public void ShowIconOnly()
        {
            // Hides the overlay, amount, frame and background but keeps whatever content
            // RefreshData made visible. The hit area still matches the hidden background.
            mc_light.Visible = false;
            tf_amount.Visible = false;
            mc_frame.Visible = false;
            mc_background.Visible = false;
            mc_portraitHolder.Visible = true;
        }

        /// <summary>
        /// Refreshs Data.
        /// </summary>
        protected virtual void RefreshData()
        {
            // Everything is reset here, so only the branch below decides which content shows. The
            // overlay is not reset by this method.
            mc_frame.Visible = true;
            mc_championPortrait.Visible = false;
            mc_championShardPortrait.Visible = false;
            mc_gearItem.Visible = false;
            mc_rewardIcon.Visible = false;
           
            if (RewardVO != null)
            {
                // Offset
                float offsetX = 0;
                float offsetY = 0;
                
                // UseTapEvent is set per type and is not reset above. ChampionShards, Gear and
                // types without a case keep the value from the earlier reward. A type without a
                // case also makes the icon visible with its earlier image.
                switch (RewardVO.Type)
                {
                    case RewardType.Essence:
                        UseTapEvent = true;
                        // Currency-like types load an icon named by the reward id through
                        // GetCurrencyIcon, under the _loaded/ prefix. Only the size differs
                        // between them; here it is 180 by 186.
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Width = 180;
                        mc_rewardIcon.Height = 186;
                        mc_rewardIcon.Center();
                        break;
                    case RewardType.Hard:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 140;
                        mc_rewardIcon.Height = 140;
                        break;
                    case RewardType.HealthPotion:
                        // Potions do not open details on tap. A hold still does, because
                        // TouchHoldHandler does not check UseTapEvent.
                        UseTapEvent = false;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 190;
                        mc_rewardIcon.Height = 190;
                        break;
                    case RewardType.GuildCurrency:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 140;
                        mc_rewardIcon.Height = 140;
                        break;
                    case RewardType.Soft:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 140;
                        mc_rewardIcon.Height = 140;
                        break;
                    case RewardType.Energy:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.RefillEnergy:
                        UseTapEvent = true;
                        // The localized label replaces the count. PlayAnimation skips the count
                        // tween for this type.
                        tf_amount.StringID = "menu.levelup_max";
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.EnergyMaxUp:
                        UseTapEvent = true;
                        // The label plus " +1" replaces the count. Neither Show nor PlayAnimation
                        // changes the text for this type.
                        tf_amount.Text = LocalizationManager.FromStringID("menu.levelup_max") + " +1";
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.PlayerXP:
                    case RewardType.GoldBoost:
                    case RewardType.XpBoost:
                        UseTapEvent = true;
                        // These types take their icon directly from the reward's IconPath instead
                        // of a lookup by id.
                        mc_rewardIcon.Img = "_loaded/" + RewardVO.IconPath;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.SummoningStone:
                    case RewardType.RareStone:
                    case RewardType.LegendaryStone:
                    case RewardType.FireStone:
                    case RewardType.WaterStone:
                    case RewardType.NatureStone:
                    case RewardType.LightDarkStone:
                    case RewardType.Shard:
                    case RewardType.PvpCurrency:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.Champion:
                        mc_championPortrait.ChampionVO = RewardVO.ChampionVO;
                        // The bounds are measured in holder space before the icon is moved and
                        // then reapplied. The icon keeps its place and size as a direct child of
                        // the holder, drawn on top of all other holder children.
                        Rectangle rect = mc_championPortrait.MobaIconAsset.GetBounds(mc_portraitHolder);
                        mc_portraitHolder.AddChild(mc_championPortrait.MobaIconAsset);
                        mc_championPortrait.MobaIconAsset.X = rect.X;
                        mc_championPortrait.MobaIconAsset.Y = rect.Y;
                        mc_championPortrait.MobaIconAsset.Width = rect.Width;
                        mc_championPortrait.MobaIconAsset.Height = rect.Height;
                        UseTapEvent = true;
                        mc_championPortrait.Visible = true;
                        // Returning skips the shared step below, so the generic icon stays hidden.
                        return;
                    case RewardType.ChampionShards:
                        // The reward id is used as the hero id.
                        mc_championShardPortrait.HeroId = RewardVO.Id;
                        mc_championShardPortrait.Visible = true;
                        return;
                    case RewardType.Gear:
                        mc_gearItem.GearVO = RewardVO.GearVO;
                        mc_gearItem.Visible = true;
                        // Gear draws its own card, so the frame and white overlay are hidden.
                        // PlayAnimation brightens the card instead.
                        mc_frame.Visible = false;
                        mc_light.Visible = false;
                        return;
                }

                // Set Position
                mc_rewardIcon.Bitmap.X = mc_rewardIcon.Bitmap.X + offsetX;
                mc_rewardIcon.Bitmap.Y = mc_rewardIcon.Bitmap.Y + offsetY;

                // Visible
                mc_rewardIcon.Visible = true;
            }
        }

        private string GetCurrencyIcon(string currency)
        {
            // UseShopIcon is read when RefreshData runs. It must be set before RewardVO for the
            // shop icon to be picked.
            return UseShopIcon ? CurrencyData.GetShopCurrencyIconPath(currency) : CurrencyData.GetCurrencyIconPath(currency);
        }

        protected virtual void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
            // The root is looked up by name on the stage. If no such child exists, the hold does
            // nothing.
            RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;
            if (root == null)
            {
                return;
            }
            
            // Holds are ignored while IsHoldDisabled is set or a tutorial is running.
            if (IsHoldDisabled
                || root.GetBridge<TutorialBridge>().IsTutorialRunning)
            {
                return;
            }

            // Passes RewardVO as it stands at the moment of the touch.
            Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(RewardVO);
        }

        protected virtual void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // A tap goes through the same checks as a hold, but only when RefreshData enabled taps
            // for the reward type.
            if (UseTapEvent)
            {
                TouchHoldHandler(sender, touchEvent);
            }
        }

        /// <summary>
        /// Updates the local bounds.
        /// 
        /// </summary>
        /// <returns>The local bounds.</returns>
        public override Rectangle UpdateLocalBounds()
        {
            // Returns the rectangle taken from the background's bounds in the constructor: 185 by
            // 195 at -92.5, -97.5. The holder's scale tween and the glow do not change it.
            return HitRect;
        }
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A non-zero level is passed to the base class with one less, so level 0 always refers
            // to this class's own members.
            if (level != 0) {
                // override
                base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
            }
            else {
                // Tokens 19 to 21 are getter-only properties, so writes to them do nothing. Tokens
                // 1 to 12 write fields directly with no side effects. Tokens 13 to 18 go through
                // the properties, so 13 runs RefreshData and 14 reformats the text, which 1 and 2
                // do not.
                switch(token) {
                case 19: break;
                case 20: break;
                case 21: break;
                case 1: _rewardVo = (RewardVO)value; break;
                case 2: _amount = (int)value; break;
                case 3: mc_portraitHolder = (Sprite)value; break;
                case 4: mc_championShardPortrait = (ChampionShardsPortraitItem)value; break;
                case 5: mc_championPortrait = (ChampionPortraitItem)value; break;
                case 6: tf_amount = (TextBase)value; break;
                case 7: mc_gearItem = (GearFullInfoItem)value; break;
                case 8: mc_rewardIcon = (BitmapBase)value; break;
                case 9: mc_background = (Sprite)value; break;
                case 10: mc_frame = (Sprite)value; break;
                case 11: mc_light = (Sprite)value; break;
                case 12: mc_vfxPortraitGlow = (WorldDisplay)value; break;
                case 13: this.RewardVO = (RewardVO)value; break;
                case 14: this.Amount = (int)value; break;
                case 15: this.UseTapEvent = (bool)value; break;
                case 16: this.UseShopIcon = (bool)value; break;
                case 17: this.RewardAnimationSound = (string)value; break;
                case 18: this.IsHoldDisabled = (bool)value; break;
                // Any other token at this level throws.
                default: throw new global::Ixtarex.Aspects.FastAccessException(token);
                }
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0) {
                // override
                return base.__n7e112281d370f3d69a0cd4d1(token, level-1);
            }
            else {
                // Reads use the same numbering as writes, and the three getter-only properties can
                // also be read, at 19 to 21.
                switch(token) {
                case 1: return _rewardVo;
                case 2: return _amount;
                case 3: return mc_portraitHolder;
                case 4: return mc_championShardPortrait;
                case 5: return mc_championPortrait;
                case 6: return tf_amount;
                case 7: return mc_gearItem;
                case 8: return mc_rewardIcon;
                case 9: return mc_background;
                case 10: return mc_frame;
                case 11: return mc_light;
                case 12: return mc_vfxPortraitGlow;
                case 13: return this.RewardVO;
                case 14: return this.Amount;
                case 15: return this.UseTapEvent;
                case 16: return this.UseShopIcon;
                case 17: return this.RewardAnimationSound;
                case 18: return this.IsHoldDisabled;
                case 19: return this.AmountTextField;
                case 20: return this.AssetFlash;
                case 21: return this.AssetIcon;
                default: throw new global::Ixtarex.Aspects.FastAccessException(token);
                }
            }
        }
        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot build the map
        /// at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int bmn(FastToken fastTokenKey, int level)
        {
            // Each key pairs the assembly-qualified class name with a member name.
            if (__FastAccessMap == null) {
                __FastAccessMap = new global::System.Collections.Generic.Dictionary<FastToken, int>() {
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","_rewardVo"), 1 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","_amount"), 2 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_portraitHolder"), 3 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_championShardPortrait"), 4 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_championPortrait"), 5 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","tf_amount"), 6 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_gearItem"), 7 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_rewardIcon"), 8 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_background"), 9 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_frame"), 10 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_light"), 11 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","mc_vfxPortraitGlow"), 12 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","RewardVO"), 13 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","Amount"), 14 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","UseTapEvent"), 15 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","UseShopIcon"), 16 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","RewardAnimationSound"), 17 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","IsHoldDisabled"), 18 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","AmountTextField"), 19 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","AssetFlash"), 20 },
				{ new FastToken("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait","AssetIcon"), 21 }};
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token)) {
                // A name not found here is passed to ButtonBase.brv with the level raised by one.
                token = UserInterface.Components.ButtonBase.brv(fastTokenKey, level+1);
            }
            else {
                // The level is packed into the bits from 24 upward, with the member number below.
                // For example, _amount at level 1 gives 2 | (1 << 24) = 16777218.
                token |= level << 24;
            }
            return token;
        }
    }
}
