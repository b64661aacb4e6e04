/*
 * Runs a banner carousel that rotates between an optional starter-pack promo and a number of
 * news-feed events, showing a title, a countdown and a background image for the current slot.
 * InitData records whether a pack exists and how many events there are, rebuilds the slot images
 * through LoadPackIcons when these change, restarts the timed cycle and refreshes the text.
 * mc_packIconsHolder gets one child per slot, the pack icon first when HasPack is set and then one
 * per event; CurrentPromoIndex indexes those children and CurrentEventIndex removes the pack
 * offset. Cycling is driven by a delayed tween tied to a cancellation token that is replaced on
 * every restart, and by taps and horizontal swipes on a slide zone. Event images load either
 * directly or through an asynchronous path request whose reply is matched back to a slot by its
 * zip name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Animation;

using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Bridges.Shop.VO;

namespace UserInterface.Menus.Main.Controls
{
    class SocialHubPromoButton : ControlBase
    {
        private RootManager Root;
        public bool IsInit { get; private set; }
        public bool HasPack
        {
            get;
            set;
        }
        public int EventCount
        {
            get;
            set;
        }
        public int TotalCount
        {
            get
            {
                // The pack counts as one extra slot, so HasPack true with EventCount 3 gives 4
                // slots.
                return EventCount + (HasPack ? 1 : 0);
            }
        }
        public int CurrentEventIndex
        {
            get
            {
                // With a pack, slot 0 is the pack and slot 2 maps to event 1; without a pack both
                // indexes are equal.
                return CurrentPromoIndex - (HasPack ? 1 : 0);
            }
        }
        public int CurrentPromoIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Shared by the automatic cycle's delayed call; InvokeCycleCancellationToken cancels it
        /// and swaps in a new one.
        /// </summary>
        private TweenCancellationToken CancellationToken = new TweenCancellationToken();
        private int _remainingTime;
        public int RemainingTime
        {
            get { return _remainingTime; }
            // Setting the value rewrites the countdown text and hides the field once the time is
            // zero or negative.
            set
            {
                _remainingTime = value;
                tf_time.HtmlText = LocalizationManager.ParseStringID("menu.common_time_left", TextUtilities.FormatTime(_remainingTime));
                tf_time.Visible = (value > 0);
            }
        }
        public string CurrentRedirection
        {
            get;
            set;
        }

        public List<string> EventAssetZips
        {
            get;
            set;
        } = new List<string>();

        /// <summary>
        /// Delay handed to Tween.DelayedCall before the carousel advances on its own.
        /// </summary>
        public int CycleDuration
        {
            get;
            set;
        } = 8000;

        /// <summary>
        /// Horizontal drag distance that must be reached in either direction before a swipe
        /// switches slots.
        /// </summary>
        public float SwipeThreshold
        {
            get;
            set;
        } = 150f;

        public int CycleFadeDuration
        {
            get;
            set;
        } = 300;

        /// <summary>
        /// Alpha the whole control fades to before the slot is swapped; CompleteEventCycle then
        /// fades it back to 1.
        /// </summary>
        public float CycleFadeAlpha
        {
            get;
            set;
        } = 0.6f;

        private Sprite mc_content;
        private SimpleButton btn_purchase;
        private SlideZone mc_swipeZone;
        private VFXBase mc_vfx;
        private TextBase tf_title;
        private TextBase tf_time;
        private Sprite mc_packIconsHolder;
        public ButtonBase ButtonPurchase
        {
            get
            {
                return btn_purchase;
            }
        }
        public VFXBase VFXAsset
        {
            get
            {
                return mc_vfx;
            }
        }

        public SocialHubPromoButton()
        {
            mc_content = new Sprite { Name = "mc_content" };
            AddChild(mc_content);

            // The shadow's size and position also define the swipe zone created below.
            Sprite mc_shadow = Draw.DrawRectangle(0, 0, 456, 250, 0, null);
            mc_shadow.Name = "mc_shadow";
            mc_shadow.Y = 6;
            mc_shadow.Alpha = 0.6f;
            mc_content.AddChild(mc_shadow);

            Sprite mc_background = Draw.DrawRectangle(2, 2, 428, 220, 0x1F1E34, null);
            mc_background.Name = "mc_background";
            mc_background.X = 12;
            mc_background.Y = 18;
            mc_content.AddChild(mc_background);

            BitmapBase mc_icon = new BitmapBase(Assets.menuSocialHub.socialHub_frame_offers_starterPack01);
            mc_icon.Name = "mc_icon";
            mc_icon.Visible = false;
            mc_content.AddChild(mc_icon);

            mc_packIconsHolder = new Sprite { Name = "mc_packIconsHolder" };
            mc_content.AddChild(mc_packIconsHolder);

            // The mask covers the background's bounds, clipping the pack and event images to the
            // panel.
            Sprite maskBackground = Draw.DrawRectangle(mc_background.GetBounds(this), 0);
            maskBackground.Name = "mc_mask";
            mc_content.AddChild(maskBackground);

            mc_packIconsHolder.Mask = maskBackground;

            BitmapBase mc_frame = new BitmapBase(Assets.menuSocialHub.socialHub_frame_offers);
            mc_frame.Name = "mc_frame";
            mc_frame.X = 12;
            mc_frame.Y = 18;
            mc_content.AddChild(mc_frame);

            tf_title = new TextBase();
            tf_title.Name = "tf_name";
            tf_title.X = 20;
            tf_title.Y = 12;
            tf_title.Width = 260;
            tf_title.Height = 120;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 45;
            tf_title.TextColor = 0xEAECF6;
            tf_title.Leading = -6;
            tf_title.Filters = TextColors.DeepPurpleShadowLarge;
            tf_title.Multiline = true;
            mc_content.AddChild(tf_title);

            tf_time = new TextBase();
            tf_time.Name = "tf_time";
            tf_time.X = 25;
            tf_time.Y = 136;
            tf_time.Width = 250;
            tf_time.FontName = "Roboto";
            tf_time.FontSize = 30;
            tf_time.TextColor = 0x7DB5FF;
            mc_content.AddChild(tf_time);

            // Added after the text fields and before the purchase button, so it is drawn above the
            // text and below the button.
            mc_swipeZone = new SlideZone(mc_shadow.Width, mc_shadow.Height);
            mc_swipeZone.Name = "mc_swipeZone";
            mc_swipeZone.X = mc_shadow.X;
            mc_swipeZone.Y = mc_shadow.Y;
            mc_swipeZone.MoveMethod = EventSwipeMoveHandler;
            mc_content.AddChild(mc_swipeZone);

            btn_purchase = new UserInterface.Controls.CommonButtons.SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
            btn_purchase.Name = "btn_purchase";
            btn_purchase.AssetBackground.ScaleX = 0.5f;
            btn_purchase.AssetBackground.ScaleY = 0.5f;
            btn_purchase.RefreshTextField();
            btn_purchase.Textfield.FontSize = 40;
            btn_purchase.Textfield.Y = -56f;
            btn_purchase.X = 280;
            btn_purchase.Y = 250;
            btn_purchase.LabelID = "menu.journal_promo_get_now";
            // The hit area follows the half-scaled background rather than the unscaled asset.
            btn_purchase.HitRect = btn_purchase.AssetBackground.GetBounds(btn_purchase);

            mc_content.AddChild(btn_purchase);

            // Touch handlers are attached only while on stage and detached on removal.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            // Root is needed by RefreshDisplay, LoadPackIcons and the callbacks; the callbacks
            // return early while it is still null.
            Root = this.GetRoot();
            mc_swipeZone.TouchBegin += EventSwipeTouchBeginHandler;
            mc_swipeZone.TouchTap += EventSwipeTouchTapHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            mc_swipeZone.TouchBegin -= EventSwipeTouchBeginHandler;
            mc_swipeZone.TouchTap -= EventSwipeTouchTapHandler;
        }

        public override void Show()
        {
            base.Show();
            // Each Show rebuilds the border effect; Hide releases it and stops the automatic
            // cycle.
            PlayVFX();

            Visible = true;
        }

        public override void Hide()
        {
            base.Hide();

            Visible = false;

            ReleaseVFX();

            InvokeCycleCancellationToken();
        }

        public void PlayVFX()
        {
            // The previous effect is detached first so repeated Show calls do not stack two
            // effects.
            mc_vfx?.Parent?.RemoveChild(mc_vfx);
            mc_vfx = new VFXBase("3d/VFX/menus/main/vfx_menus_main_banner_border.bdae");
            mc_vfx.Name = "mc_vfx";
            mc_vfx.X = 226;
            mc_vfx.Y = 106;
            mc_vfx.ScaleX = 0.77f;
            mc_vfx.ScaleY = 0.58f;
            mc_vfx.UniformScale = 96f;

            mc_content.AddChild(mc_vfx);
        }

        public void ReleaseVFX()
        {
            mc_vfx?.Parent?.RemoveChild(mc_vfx);
            mc_vfx = null;
        }
        /// <summary>
        /// Kills tweens bound to the current token and marks it invoked, then always installs a
        /// fresh token so the next DelayedCall is not created already cancelled.
        /// </summary>
        public void InvokeCycleCancellationToken()
        {
            if (!CancellationToken.HasBeenInvoked)
            {
                TweenMax.KillAllByCancelationToken(CancellationToken);
                CancellationToken.Invoke();
            }
            CancellationToken = new TweenCancellationToken();
        }

        private void RefreshDisplay()
        {
            var newsFeed = Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            // Slot 0 with a pack shows the starter-pack data; any other slot shows the news item
            // at CurrentEventIndex, and if none is found the previous title, time and redirection
            // remain.
            if (HasPack && newsFeed != null && CurrentPromoIndex == 0)
            {
                TimeSpan expirationDelta = newsFeed.GetStarterPackExpirationDate() - Root.Profile.GetServerTime();
                // Milliseconds from server time to expiration; an expired offer gives a negative
                // value, which hides the countdown.
                RemainingTime = (int)expirationDelta.TotalMilliseconds;

                // Falls back to the generic starter-pack string when no tier string is returned.
                tf_title.StringID = newsFeed.GetStarterPackTierLocId() ?? "menu.main_starter_pack";
                CurrentRedirection = "menu_starterPack";
            }
            else
            {
                var newsFeedItem = newsFeed?.GetNewsFeedItem(CurrentEventIndex);
                if (newsFeedItem != null)
                {
                    TimeSpan expirationDelta = newsFeedItem.EndDate - Root.Profile.GetServerTime();
                    RemainingTime = (int)expirationDelta.TotalMilliseconds;

                    tf_title.StringID = newsFeedItem.Title;
                    CurrentRedirection = newsFeedItem.Redirection;
                }
            }
        }

        public void InitData(bool result, int eventCount)
        {
            // Slots are rebuilt and the index reset only on the first call or when the pack flag
            // or event count changes; otherwise the current slot and loaded images are kept.
            if (!IsInit || result != HasPack || eventCount != EventCount)
            {
                HasPack = result;
                EventCount = eventCount;

                LoadPackIcons();
                CurrentPromoIndex = 0;
            }

            // The cycle restart and text refresh happen on every call, and swiping is enabled only
            // when there is more than one slot.
            IsInit = true;
            InitEventCycle();
            RefreshDisplay();
            mc_swipeZone.MouseEnabled = TotalCount > 1;
        }

        private void LoadPackIcons()
        {
            // Clearing both the holder and the zip list keeps zip i lined up with holder child i
            // plus the pack offset.
            mc_packIconsHolder.RemoveAllChildren();
            EventAssetZips.Clear();
            if (HasPack)
            {
                // The starter-pack icon becomes child 0, ahead of every event slot.
                ShopItemVO starter_pack_item = Root.GetBridge<UserInterface.Bridges.Shop.ShopBridge>().GetStarterPackItem();

                ImageLoaderBase starterPackIcon = new ImageLoaderBase(310f, 310f) { Name = "mc_starterPackIcon", X = 166, Y = 20, BasePath = "" };
                starterPackIcon.ImagePath = starter_pack_item.Icon;

                mc_packIconsHolder.AddChild(starterPackIcon);
            }

            var newsFeed = Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            for (int i = 0; i < EventCount; i++)
            {
                var newsFeedItem = newsFeed.GetNewsFeedItem(i);
                ImageLoaderBase newsFeedIcon = new ImageLoaderBase { Name = $"mc_eventIcon_{i}", BasePath = "" };
                newsFeedIcon.Visible = (CurrentPromoIndex == i);
                mc_packIconsHolder.AddChild(newsFeedIcon);

                string zip;
                // A small image is used as is; otherwise the full image is mirrored horizontally
                // (ScaleX -1 with X 472 moves it back into place) and offset upward.
                if (!string.IsNullOrEmpty(newsFeedItem.SmallImage))
                {
                    zip = newsFeedItem.SmallImage;

                    // A dark placeholder rectangle and a throbber stay in the slot until its image
                    // arrives.
                    newsFeedIcon.AddChild(Draw.DrawRectangle(428, 220, 0x1C1F34, new Sprite { Alpha = 0.85f }));
                    newsFeedIcon.AddChild(new DotThrobber(3, 0xFFFFFF, 18f, 18f, 30f, 15) { X = 344, Y = 120 });
                }
                else
                {
                    zip = newsFeedItem.Image;
                    newsFeedIcon.Bounds = new Rectangle(0, 0, 465, 375);
                    newsFeedIcon.ScaleX = -1;
                    newsFeedIcon.X = 472;
                    newsFeedIcon.Y = -29;

                    newsFeedIcon.AddChild(Draw.DrawRectangle(428, 220, 0x1C1F34, new Sprite { Alpha = 0.85f }));
                    newsFeedIcon.AddChild(new DotThrobber(3, 0xFFFFFF, 18f, 18f, 30f, 15) { X = 129, Y = 149 });
                }

                // The zip is recorded so an asynchronous reply can be matched back to this slot.
                EventAssetZips.Add(zip);

                // Assets of this kind are first resolved to a local path and delivered to
                // OnEventImageHandler; others use the zip directly as the image path.
                if (newsFeedItem.IsIrisAsset)
                {
                    newsFeed.GetNewsFeedImagePath(zip, OnEventImageHandler);
                }
                else
                {
                    LoadEventImage(zip);
                }
            }
        }

        /// <summary>
        /// image is the path to display and zip the key used to find the slot; for direct loads
        /// both are the same. Nothing happens if the slots have been cleared.
        /// </summary>
        private void LoadEventImage(string image, string zip = null)
        {
            if (mc_packIconsHolder.NumChildren == 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(zip))
            {
                zip = image;
            }

            // An index past the last slot means the slots were rebuilt with fewer children since
            // the request started.
            int index = GetEventImageIndex(zip);
            if (index >= mc_packIconsHolder.NumChildren)
            {
                return;
            }
            ImageLoaderBase newsFeedIcon = mc_packIconsHolder.GetChildAt(Math.Min(index, mc_packIconsHolder.NumChildren)) as ImageLoaderBase;
            newsFeedIcon.ImagePath = image;
            newsFeedIcon.Visible = CurrentPromoIndex == index;

            // Walks backwards so removals do not shift the indexes still to be visited; index 0 is
            // never examined, and Bitmaps are kept.
            for (int i = newsFeedIcon.NumChildren - 1; i > 0; i--)
            {
                if (!(newsFeedIcon.GetChildAt(i) is Bitmap))
                {
                    newsFeedIcon.RemoveChildAt(i);
                }
            }
        }

        private int GetEventImageIndex(string zip)
        {
            int offset = HasPack ? 1 : 0;
            // Scans the event slots for the first one whose zip matches and that still has more
            // than one child, which holds while its placeholders are attached.
            for (int i = 0 + offset; i < Math.Min(EventAssetZips.Count + offset, mc_packIconsHolder.NumChildren); i++)
            {
                if (EventAssetZips.ElementAt(i - offset) == zip)
                {
                    if (((Sprite)mc_packIconsHolder.GetChildAt(i)).NumChildren > 1)
                    {
                        return i;
                    }
                }
            }
            // With no match, the first event slot is used (1 with a pack, 0 without).
            return 0 + offset;
        }

        private void OnEventImageHandler(GameCrmComponent.NewsfeedRequestResponse response)
        {
            // Replies that arrive before the control has ever been on stage are ignored.
            if (Root == null)
            {
                return;
            }

            if (response.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK)
            {
                // The reply's Id is the zip key and Path the resolved image location; non-OK
                // replies leave the placeholder in place.
                LoadEventImage(response.Path, response.Id);
            }
        }

        private void EventSwipeTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            CycleEvent();
        }

        private void EventSwipeTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // A touch stops the automatic cycle; the stage-wide touch-end handler restarts it even
            // if the finger is released outside the control.
            InvokeCycleCancellationToken();
            Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
        }

        private void EventSwipeMoveHandler(Vector2 deltaPos)
        {
            // With the default threshold of 150, a drag of 160 goes forward, -160 goes backward
            // and 100 does nothing; DoSlide false stops further switches until touch end.
            if (deltaPos.X >= SwipeThreshold)
            {
                CycleEvent();
                mc_swipeZone.DoSlide = false;
            }
            else if (deltaPos.X <= SwipeThreshold * -1f)
            {
                CycleEvent(false);
                mc_swipeZone.DoSlide = false;
            }
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The handler removes itself so each touch begin gets exactly one restart.
            InitEventCycle();
            mc_swipeZone.DoSlide = true;
            Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
        }

        private void InitEventCycle()
        {
            InvokeCycleCancellationToken();

            // With a single slot nothing is scheduled and the banner stays static.
            if (TotalCount > 1)
            {
                Tween.DelayedCall(CycleDuration, CycleEvent, null, CancellationToken);
            }
        }

        private void CycleEvent(object isBackward = null)
        {
            // The direction travels through onCompleteParams as an object; null or false means
            // forward.
            TweenLite.To(this, CycleFadeDuration, new TweenLiteArgs(alpha: CycleFadeAlpha, onComplete: CompleteEventCycle, onCompleteParams: isBackward));
        }

        private void CompleteEventCycle(ITween tween, object isBackward)
        {
            if (Root == null)
            {
                return;
            }

            // The old slot's background is hidden before the index moves.
            GetCurrentEventBackground().Visible = false;

            // Wraps around: with 3 slots, backward from 0 goes to 2 and forward from 2 goes to 0;
            // a negative index moving forward resets to 0.
            if (isBackward is bool && (bool)isBackward)
            {
                //Cycle backwards
                if (CurrentPromoIndex <= 0)
                {
                    CurrentPromoIndex = TotalCount - 1;
                }
                else
                {
                    CurrentPromoIndex--;
                }
            }
            else
            {
                //Cycle forwards
                if (CurrentPromoIndex + 1 >= TotalCount
                    || CurrentPromoIndex < 0)
                {
                    CurrentPromoIndex = 0;
                }
                else
                {
                    CurrentPromoIndex++;
                }
            }

            // Restarting here gives a manually chosen slot the full CycleDuration.
            InitEventCycle();
            RefreshDisplay();

            GetCurrentEventBackground().Visible = true;
            TweenLite.To(this, CycleFadeDuration, new TweenLiteArgs(alpha: 1));
        }

        /// <summary>
        /// Clamps CurrentPromoIndex into the holder's child range and writes the clamped value
        /// back; with no children it returns a detached loader so callers can set Visible without a
        /// null check.
        /// </summary>
        public ImageLoaderBase GetCurrentEventBackground()
        {
            if (CurrentPromoIndex <= 0)
            {
                CurrentPromoIndex = 0;
            }
            else if (CurrentPromoIndex >= mc_packIconsHolder.NumChildren)
            {
                CurrentPromoIndex = mc_packIconsHolder.NumChildren - 1;
            }

            if (mc_packIconsHolder.NumChildren == 0)
            {
                return new ImageLoaderBase();
            }

            return mc_packIconsHolder.GetChildAt(CurrentPromoIndex) as ImageLoaderBase;
        }
    }
}
