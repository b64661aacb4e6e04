/*
 * Lays out up to five lobby player slots as champion portraits, each with a name label and a kick
 * button, and turns taps on those buttons into OnPlayerKicked calls that carry the slot's
 * PlayerVO. InitMembers wires the item factory and five empty champion slots. RefreshItemsLayout
 * rebuilds the labels and buttons in parallel lists that share the item indexes. AddPlayer,
 * RemovePlayer and ClearPlayers then fill or clear those indexes. The stage add and remove
 * handlers park and restore the kick callback and the holder's touch listener, so the list can
 * leave and rejoin the stage without losing its subscriber or listening twice.
 */
using System;
using System.Collections.Generic;
using UserInterface.Controls.TeamLoadoutList;
using static Ixtarex.Engine.UI.Controls.ListView;
using UserInterface.Controls.ChampionPortraitItem;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>Container for teams proposed champions.</summary>
    [FastAccess(true)]
    public class MobaPartyPlayerList : TeamLoadoutList
        {            
            /// <summary>
            /// Read only in AddPlayer, so it decides kick button visibility for players added after
            /// it is set; buttons already shown keep their state.
            /// </summary>
            public bool IsRoomOwner = false;
                        
            /// <summary>
            /// Invoked with the PlayerVO of the slot whose kick button was tapped; it is null while
            /// the list is off stage.
            /// </summary>
            public Action<PlayerVO> OnPlayerKicked;            

            /// <summary>
            /// Holds OnPlayerKicked from removal until the list returns to the stage.
            /// </summary>
            private Action<PlayerVO> detachedKickCallback;
            
            /// <summary>
            /// Labels and kick buttons are indexed like the portrait items, so list_names[i] and
            /// list_kickButtons[i] belong to GetItem(i).
            /// </summary>
            private List<TextBase> list_names;
            private List<UserInterface.Controls.CommonButtons.SimpleButton> list_kickButtons;  
            
            private Sprite mc_namesHolder;            
            private Sprite mc_kickBtnsHolder;
         
            protected override void InitMembers()
            {
                // Routes item creation through ItemCreationHandler, so each portrait is a
                // MobaLobbyChampionPortraitItem, which the casts in AddPlayer, RemovePlayer and
                // the kick handler rely on.
                CreateItemFunction = ItemCreationHandler;
                AddedToStage += AddedToStageHandler;
                // Five null entries give five empty slots for AddChampion to fill.
                Champions = new List<ChampionVO>{ null, null, null, null, null };

                mc_locks = new Sprite();
                mc_locks.Name = "mc_locks";
                // Index 0 puts the lock layer beneath the portraits and the holders added later.
                AddChildAt(mc_locks, 0);
            }
            
            protected override void AddedToStageHandler(object sender, EventArgs e)
            {
                base.AddedToStageHandler(sender, e);
                // A callback assigned while the list was off stage takes precedence over the
                // parked one.
                if (OnPlayerKicked == null)
                {
                    OnPlayerKicked = detachedKickCallback;
                }
                detachedKickCallback = null;
                if (mc_kickBtnsHolder != null)
                {
                    // Removing before adding leaves exactly one subscription, even if the handler
                    // is still attached.
                    mc_kickBtnsHolder.TouchEnd -= KickBtnsTouchEndHandler;
                    mc_kickBtnsHolder.TouchEnd += KickBtnsTouchEndHandler;
                }
            }

            protected override void RemovedFromStageHandler(object sender, EventArgs e)
            {
                base.RemovedFromStageHandler(sender, e);
                // The callback and the holder listener are dropped on removal and restored when
                // the list is added back to the stage.
                detachedKickCallback = OnPlayerKicked;
                OnPlayerKicked = null;
                if (mc_kickBtnsHolder != null)
                {
                    mc_kickBtnsHolder.TouchEnd -= KickBtnsTouchEndHandler;
                }
            }  

            /// <summary>
            /// Must run before AddPlayer, because list_names and list_kickButtons stay null until
            /// the first pass here.
            /// </summary>
            protected override void RefreshItemsLayout()
            {
                //Draw loadouts items containers and labels.
                if (mc_namesHolder == null)
                {
                    list_names = new List<TextBase>();                    
                    mc_namesHolder = new Sprite();
                    mc_namesHolder.Name = "mc_namesHolder";             
                    AddChild(mc_namesHolder);

                    list_kickButtons = new List<UserInterface.Controls.CommonButtons.SimpleButton>();                    
                }

                if (mc_kickBtnsHolder == null)
                {
                    list_kickButtons = new List<UserInterface.Controls.CommonButtons.SimpleButton>();
                    mc_kickBtnsHolder = new Sprite();
                    mc_kickBtnsHolder.Name = "mc_kickBtnsHolder";
                    mc_kickBtnsHolder.TouchEnd += KickBtnsTouchEndHandler;
                    AddChild(mc_kickBtnsHolder);
                }
                
                //Remove previous items.
                mc_kickBtnsHolder.RemoveAllChildren();
                // Each pass discards the old labels and buttons, so names set earlier by AddPlayer
                // are lost and must be added again.
                mc_namesHolder.RemoveAllChildren();
                list_names.Clear();
                list_kickButtons.Clear();

                //Draw new loadouts items.
                for (int iLengthLoop = 0; iLengthLoop < ItemCount; iLengthLoop++)
                {
                    ChampionPortraitItem item = GetItem(iLengthLoop);

                    //Create and set name on each champion label.
                    TextBase mc = new TextBase();
                    mc.Name = "tf_name_" + iLengthLoop;
                    mc.FontName = "BebasNeue";
                    mc.FontSize = 50;
                    mc.TextColor = 0x9698F4;
                    mc.Width = 400;     //hack!
                    mc_namesHolder.AddChild(mc);

                    //Create and set kick buttons.
                    UserInterface.Controls.CommonButtons.SimpleButton btnKick = 
                        new UserInterface.Controls.CommonButtons.SimpleButton(Assets.menuMoba.moba_btn_close);

                    btnKick.Name = "btn_kick" + iLengthLoop;
                    mc_namesHolder.AddChild(mc);
                    mc_kickBtnsHolder.AddChild(btnKick);

                    list_names.Add(mc);
                    list_kickButtons.Add(btnKick);

                    item.ScaleX = 1f;
                    item.ScaleY = 1f;

                    // Slot 0 sits at the origin, and slots 1 to 4 form a row 305 below it, spaced
                    // 283 apart. For example, slot 1 at (-428, 305) gets its label at (-658, 400)
                    // and its kick button at (-413, 165).
                    switch (iLengthLoop)
                    {
                        case 0:
                            item.X = 0; item.Y = 0; break;
                        case 1:
                            item.X = -428; item.Y = 305; break;
                        case 2:
                            item.X = -145; item.Y = 305; break;
                        case 3:
                            item.X = 138; item.Y = 305; break;
                        case 4:
                            item.X = 421; item.Y = 305; break;
                    }

                    mc.Y = item.Y + 95;
                    mc.Text = "";

                    mc.X = item.X - 230;
                    btnKick.X = item.X + 15;
                    btnKick.Y = item.Y - 140;

                    // Buttons start hidden, and AddPlayer reveals them slot by slot.
                    btnKick.Visible = false;
                }
            }

            private void KickBtnsTouchEndHandler(object sender, TouchEventArgs touchEvent)
            {
                // The holder receives taps for all of its buttons; a target that is not one of the
                // listed buttons gives -1, which the check below rejects.
                int chmpIndex = list_kickButtons.IndexOf(touchEvent.Target as UserInterface.Controls.CommonButtons.SimpleButton);
                // Slot 0 is excluded, which matches AddPlayer never showing a kick button there.
                if (chmpIndex > 0)
                {
                    MobaLobbyChampionPortraitItem mobaItem = GetItem(chmpIndex) as MobaLobbyChampionPortraitItem;
                    if (mobaItem != null)
                    {
                        // Send a kick event with the player vo to be kicked.
                        OnPlayerKicked?.Invoke(mobaItem.PlayerVo);
                    }
                }
            }

            protected override DisplayObject ItemCreationHandler(int itemIndex, object[] args)
            {
                MobaLobbyChampionPortraitItem item = new MobaLobbyChampionPortraitItem();
                item.Name = "item_" + itemIndex;
                return item;
            }

            /// <summary>
            /// Sets a player portrait at the player position.
            /// </summary>
            /// <param name="playerVo">Player VO data with all the information to fill portrait.</param>
            /// <returns>Returns the item for use outside.</returns>
            public MobaLobbyChampionPortraitItem AddPlayer(PlayerVO playerVo)
            {
                MobaLobbyChampionPortraitItem mobaItem = null;
                // A return of -1 means no slot was taken, and the method then returns null.
                int itemIndex = this.AddChampion(playerVo.PlayerChampionVo);
                if (itemIndex != -1)
                {
                    // Assumes RefreshItemsLayout has already built the label for this index.
                    list_names[itemIndex].Text = playerVo.PlayerName;
                    mobaItem = GetItem(itemIndex) as MobaLobbyChampionPortraitItem;
                    mobaItem.IsReady = true;
                    mobaItem.PlayerVo = playerVo;

                    // Slot 0 never gets a visible kick button; other slots show one only if
                    // IsRoomOwner is true at the time of this call.
                    if (itemIndex > 0)
                    {
                        list_kickButtons[itemIndex].Visible = IsRoomOwner;
                    }                    
                }

                return mobaItem;
            }

            public void RemovePlayer(int index)
            {
                // The champion slot is released first, and then the item's player, name label and
                // kick button are reset.
                this.RemoveChampion(index);
                MobaLobbyChampionPortraitItem mobaItem = GetItem(index) as MobaLobbyChampionPortraitItem;
                if (mobaItem != null)
                {
                    mobaItem.PlayerVo = null;
                    if (index != -1)
                    {
                        list_names[index].Text = "";
                        list_kickButtons[index].Visible = false;
                    }
                }
            }
            
            public void ClearPlayers()
            {
                // Clears every slot by index, whether or not it holds a player.
                for (int iCount = 0; iCount < Champions.Count; iCount++)
                {
                    RemovePlayer(iCount);
                }
            }
    }
}
