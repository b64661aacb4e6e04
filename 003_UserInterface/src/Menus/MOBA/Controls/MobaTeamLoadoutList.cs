/*
 * Lays out a team's champion portraits with name labels, in one of two forms. When the list holds
 * one item, it shows a single enlarged portrait. Otherwise it places up to five portraits, with
 * positions that depend on whether Type is PlayerTeam or NPCTeam. RefreshItemsLayout rebuilds the
 * labels into list_names, which shares the item indexes. AddPlayer and RemovePlayer then write or
 * clear the player name and PlayerVO at matching indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Controls.TeamLoadoutList;
using static Ixtarex.Engine.UI.Controls.ListView;
using UserInterface.Controls.ChampionPortraitItem;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>Container for teams proposed champions.</summary>
    [FastAccess(true)]
    public class MobaTeamLoadoutList : TeamLoadoutList
    {
            /// <summary>
            /// list_names[i] is the label for GetItem(i); it stays null until RefreshItemsLayout
            /// first runs.
            /// </summary>
            private List<TextBase> list_names;
            private Sprite mc_namesHolder;

            /// <summary>
            /// Must run before AddPlayer and RemovePlayer, which index list_names. Each pass
            /// discards the earlier labels, so player names must be set again afterwards.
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
                }
                
                //Remove previous items.                
                mc_namesHolder.RemoveAllChildren();
                list_names.Clear();

                // Check if we are in a 1vs1 mode.
                if (ItemCount == 1)
                {
                    SetOneVsOneLayout();
                }
                else
                {
                    SetFiveVsFiveLayout();
                }
            }

            /// <summary>
            /// Each item has its element and star icons hidden here; the single-item layout leaves
            /// them as they are.
            /// </summary>
            private void SetFiveVsFiveLayout()
            {
                //Draw new loadouts items.
                for (int iLengthLoop = 0; iLengthLoop < ItemCount; iLengthLoop++)
                {
                    ChampionPortraitItem item = GetItem(iLengthLoop);

                    item.ElementAsset.Visible = false;
                    item.StarAsset.Visible = false;

                    TextBase mc = new TextBase();
                    mc.Name = "tf_name_" + iLengthLoop;
                    mc.FontName = "BebasNeue";
                    mc.FontSize = 50;
                    mc.TextColor = 0x8892C8;
                    mc.Align = TextFormatAlign.Left;
                    mc.Width = 250;     //hack!
                    mc_namesHolder.AddChild(mc);

                    list_names.Add(mc);

                    // The two team types mirror each other horizontally: PlayerTeam puts slots 0
                    // and 1 at X 50 and slots 2 to 4 at X -200, while NPCTeam uses -50 and 200. A
                    // Type outside these two cases leaves items and labels where they were.
                    switch (Type)
                    {
                        case LoadoutTypes.PlayerTeam:
                            switch (iLengthLoop)
                            {
                                case 0:
                                    item.X = 50; item.Y = -95;
                                    item.ScaleX = 1f;
                                    item.ScaleY = 1f;
                                    mc.Text = "";
                                    break;
                                case 1:
                                    item.X = 50; item.Y = 180;
                                    mc.Text = "";
                                    break;
                                case 2:
                                    item.X = -200; item.Y = -235;
                                    mc.Text = "";
                                    break;
                                case 3:
                                    item.X = -200; item.Y = 35;                                    
                                    mc.Text = "";
                                    break;
                                case 4:
                                    item.X = -200; item.Y = 300;                                    
                                    mc.Text = "";
                                    break;
                            }

                            // Labels sit 125 left of and 155 above their item; for example,
                            // PlayerTeam slot 2 at (-200, -235) gets its label at (-325, -390).
                            mc.X = item.X - 125;
                            mc.Y = item.Y - 155;
                            break;
                        case LoadoutTypes.NPCTeam:
                            switch (iLengthLoop)
                            {
                                case 0:
                                    item.X = -50; item.Y = -95;
                                    mc.Text = "";
                                    break;
                                case 1:
                                    item.X = -50; item.Y = 180;
                                    mc.Text = "";
                                    break;
                                case 2:
                                    item.X = 200; item.Y = -235;
                                    mc.Text = "";
                                    break;
                                case 3:
                                    item.X = 200; item.Y = 35;
                                    mc.Text = "";
                                    break;
                                case 4:
                                    item.X = 200; item.Y = 300;
                                    mc.Text = "";
                                    break;
                            }

                            mc.X = item.X - 125;
                            mc.Y = item.Y - 155;
                            break;
                    }
                }
            }

            /// <summary>
            /// Only item 0 is used in this mode; it is centred at the origin and scaled to 1.25.
            /// </summary>
            private void SetOneVsOneLayout()
            {
                ChampionPortraitItem item = GetItem(0);
                item.X = 0; item.Y = 0;
                item.ScaleX = 1.25f;
                item.ScaleY = 1.25f;

                TextBase mc = new TextBase();
                mc.Name = "tf_name_0";
                mc.FontName = "BebasNeue";
                mc.FontSize = 50;
                mc.TextColor = 0x8892C8;
                mc.Align = TextFormatAlign.Left;
                mc.Width = 250;     //hack!                
                mc_namesHolder.AddChild(mc);

                list_names.Add(mc);

                // These offsets are 30 larger each way than the five-slot offsets of (-125, -155),
                // which places the label at (-155, -185).
                mc.X = item.X - 155;
                mc.Y = item.Y - 185;
            }
            
            /// <summary>
            /// No lock assets are drawn for this combatant loadout.
            /// </summary>  
            protected override void DrawLocks()
            {
            }


            /// <summary>
            /// Sets a player portrait at the player/npc/enemy position.
            /// </summary>
            /// <param name="playerVo">Player VO data with all the information to fill portrait.</param>
            /// <returns>Returns the created portrait item.</returns>
            public MobaChampionPortraitItem AddPlayer(PlayerVO playerVo)
            {
                // A return of -1 from AddChampion means no slot was taken, and null is returned.
                int itemIndex = this.AddChampion(playerVo.PlayerChampionVo);
                MobaChampionPortraitItem mobaItem = null;

                if (itemIndex != -1)
                {
                    // The cast relies on ItemCreationHandler building MobaChampionPortraitItem
                    // instances.
                    mobaItem = GetItem(itemIndex) as MobaChampionPortraitItem;
                    mobaItem.PlayerVo = playerVo;
                    list_names[itemIndex].Text = playerVo.PlayerName;
                    list_names[itemIndex].TextColor = playerVo.IsActivePlayer ? 0xEAECF6u : 0x8892C8u; // Near white for the active player, muted blue otherwise.
                }

                return mobaItem;
            }
            /// <summary>Removes a player from target index.</summary>
            /// <param name="index">Item index to be removed.</param>
            public void RemovePlayer(int index)
            {
                // The item's player, name, ready flag and throbber are reset before the champion
                // slot is released.
                MobaChampionPortraitItem mobaItem = GetItem(index) as MobaChampionPortraitItem;
                if (mobaItem != null)
                {
                    mobaItem.PlayerVo = null;
                    if (index != -1)
                    {
                        list_names[index].Text = "";
                    }
                    mobaItem.IsReady = false;
                    mobaItem.ReleaseThrobber();
                }

                this.RemoveChampion(index);
            }

            public void ClearPlayers()
            {
                // Visits every index in Champions, so empty slots are cleared as well.
                for (int iCount = 0; iCount < Champions.Count; iCount++)
                {
                    RemovePlayer(iCount);
                }
            }

            /// <summary>
            /// Produces the MobaChampionPortraitItem instances that AddPlayer and RemovePlayer cast
            /// to.
            /// </summary>
            protected override DisplayObject ItemCreationHandler(int itemIndex, object[] args)
            {
                MobaChampionPortraitItem item = new MobaChampionPortraitItem();
                item.Name = "item_" + itemIndex;
                return item;
            }
    }
}
