/*
 * Draws a minimap over a background bitmap, with one marker per tracked character and short-lived
 * ping effects. RefreshData runs as a per-update sync: it hides every known marker, then creates
 * or re-shows and positions a marker for each living character in the list. Markers are cached in
 * a dictionary keyed by character and sorted into layered holder sprites under the inherited
 * content container. Positions arrive as ratios and are scaled by MapWidth and MapHeight into
 * content pixels. ShowPing plays one sound and then stacks marker and ring tweens that remove
 * their own sprites when they finish.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display; // I.e.: DisplayObject, MovieClip, Sprite, SimpleButton, InteractiveObject, MultitouchMode, Graphics.
using static Ixtarex.Util.Extensions;
using Ixtarex.Engine; // I.e.: Vector2.
using Ixtarex.Engine.UI.Flash.Geom; // I.e.: Rectangle.
using Ixtarex.Engine.UI.Animation.Easing; // I.e.: Linear.
using UserInterface.Components; // I.e.: BitmapBase.
using UserInterface.Bridges.Sound; // I.e.: SoundBridge.
using UserInterface.Utilities; // I.e.: TweenLite, TweenLiteArgs, Colorize.
using UserInterface.Assets; // I.e.: menuMain, menuHUDmoba.
using Game; // I.e.: CharacterComponent, MinimapComponent, MinimapIconType, MOBAPingType.

namespace UserInterface.Menus.HUD.Controls
{
    internal class MobaHUDMinimap : ContainerBase
    {
        /// <summary>
        /// Scale from a ratio position to content pixels; with 410, a ratio of 0.5 lands at 205.
        /// Every marker, ping icon and ring uses these values.
        /// </summary>
        public float MapWidth { get; set; }
        public float MapHeight { get; set; }

        /// <summary>
        /// Cache of markers that lives as long as the minimap. Entries are added or replaced but
        /// never removed, so a character that leaves the list or dies keeps its marker, hidden.
        /// </summary>
        Dictionary<CharacterComponent, MobaHUDMinimapObject> list_minimapObjs;
        Sprite mc_hitZone;
        Sprite mc_championHolder;
        Sprite mc_minionHolder;
        Sprite mc_creepHolder;
        Sprite mc_buildingHolder;
        Sprite mc_pingHolder;
        BitmapBase mc_miniMapBg;

        public Sprite HitZone { get { return mc_hitZone; } private set { } }

        /// <summary>
        /// Degrees added to a champion's heading before it is negated in RefreshData.
        /// </summary>
        public float RotationOffset { get; internal set; } = 90;

        public MobaHUDMinimap() : base()
        {
            // Holders are added in this order, so buildings are drawn lowest, then creeps and
            // bosses, minions, champions, and pings on top.
            mc_buildingHolder = new Sprite();
            mc_buildingHolder.Name = "mc_championHolder";
            mc_content.AddChild(mc_buildingHolder);

            mc_creepHolder = new Sprite();
            mc_creepHolder.Name = "mc_championHolder";
            mc_content.AddChild(mc_creepHolder);

            mc_minionHolder = new Sprite();
            mc_minionHolder.Name = "mc_minionHolder";
            mc_content.AddChild(mc_minionHolder);

            mc_championHolder = new Sprite();
            mc_championHolder.Name = "mc_championHolder";
            mc_content.AddChild(mc_championHolder);

            mc_pingHolder = new Sprite();
            mc_pingHolder.Name = "mc_pingHolder";
            mc_content.AddChild(mc_pingHolder);

            list_minimapObjs = new Dictionary<CharacterComponent, MobaHUDMinimapObject>();

            mc_miniMapBg = new BitmapBase(menuHUDmoba.hudmoba_bg_minimap);
            mc_miniMapBg.Name = "mc_miniMapBg";
            // Lifts the background so its bottom edge rests on this control's origin, which means
            // the map area lies at negative Y.
            mc_miniMapBg.Y = -mc_miniMapBg.Height;
            AddChild(mc_miniMapBg);

            // Moves the content into the raised background area; the hit zone below uses the same
            // offset so both share coordinates.
            mc_content.X = -19;
            mc_content.Y = -394;
            AddChild(mc_content);
            // The content ignores the mouse, which leaves pointer input to the hit zone sprite.
            mc_content.MouseChildren = false;
            mc_content.MouseEnabled = false;

            mc_hitZone = new Sprite();
            // Fills a polygon inside the map frame whose bottom-right corner is cut diagonally
            // from (389,345) to (344,390).
            var g = mc_hitZone.Graphics;
            g.BeginFill(0xff000000); // black
            g.MoveTo(22, 30);
            g.LineTo(389, 30);
            g.LineTo(389, 345);
            g.LineTo(344, 390);
            g.LineTo(22, 390);
            g.EndFill();
            mc_hitZone.Name = "mc_hitZone";
            // Near-zero alpha keeps the filled shape out of sight while its area stays on the
            // display list as the input surface.
            mc_hitZone.Alpha = 0.0001f;
            mc_hitZone.X = -19;
            mc_hitZone.Y = -394;
            mc_hitZone.Multitouch = InteractiveObject.MultitouchMode.Simple;
            AddChild(mc_hitZone);

            // Scale values for ratio positions, set after the children exist; they can be changed
            // later through the public setters.
            MapWidth = 410;
            MapHeight = 410;
        }

        protected override void Init()
        {
            base.Init();
        }

        internal void RefreshData(List<MinimapComponent.MinimapCharacter> characters)
        {
            // Hiding everything first means only characters in this call's list that pass the
            // checks below end up visible.
            foreach (MobaHUDMinimapObject obj in list_minimapObjs.Values)
                obj.Visible = false;
          
            foreach (MinimapComponent.MinimapCharacter c in characters)
            {
                // Dead characters are skipped, so their markers stay hidden until they come back
                // in a later call.
                if (c.Character.IsDead)
                    continue;

                MobaHUDMinimapObject minimapObj;
                switch (c.Character.MinimapIconType)
                {
                    case MinimapIconType.CHAMPION:
                        // A character with the champion icon type but IsChampion false gets no
                        // marker and is skipped.
                        if (!c.Character.IsChampion)
                            continue;

                        MobaHUDMinimapChampion hudMinimapChampion = null;
                        // If the cached marker has a different type, the cast gives null and a new
                        // marker replaces the dictionary entry. The older one stays a hidden child
                        // of its holder.
                        if (this.list_minimapObjs.TryGetValue(c.Character, out minimapObj))
                            hudMinimapChampion = minimapObj as MobaHUDMinimapChampion;

                        if (hudMinimapChampion == null)
                        {
                            hudMinimapChampion = new MobaHUDMinimapChampion();
                            hudMinimapChampion.Name = "mc_" + c.Character.Name;

                            hudMinimapChampion.Model = c.Character;
                            // Champion markers get RefreshData only when they are created, not on
                            // every call.
                            hudMinimapChampion.RefreshData();

                            this.list_minimapObjs[c.Character] = hudMinimapChampion;
                            this.mc_championHolder.AddChild(hudMinimapChampion);
                        }

                        hudMinimapChampion.Visible = true;
                        // Clamps champions into the frame: X is never below 25 and Y never above
                        // 381. A ratio X of 0.02 gives 8.2, which is raised to 25.
                        hudMinimapChampion.X = Math.Max(25, c.Position.X * MapWidth);
                        hudMinimapChampion.Y = Math.Min(381, c.Position.Y * MapHeight);
                        // With the default offset of 90, a heading of 0 degrees becomes a rotation
                        // of -90, and 30 degrees becomes -120.
                        hudMinimapChampion.SetRotation(-(c.Rotation.Degrees + this.RotationOffset));
                        // Keeps the raw ratio, not pixels, for GetMinimapObjPosByCharacter.
                        hudMinimapChampion.RatioPosition = c.Position;
                        break;

                    case MinimapIconType.NEXUS:
                        MobaHUDMinimapNexus hudMinimapNexus = null;
                        if (this.list_minimapObjs.TryGetValue(c.Character, out minimapObj))
                            hudMinimapNexus = minimapObj as MobaHUDMinimapNexus;

                        if (hudMinimapNexus == null)
                        {
                            hudMinimapNexus = new MobaHUDMinimapNexus();
                            hudMinimapNexus.Name = "mc_" + c.Character.Name;

                            hudMinimapNexus.Model = c.Character;
                            hudMinimapNexus.RefreshData();

                            this.list_minimapObjs[c.Character] = hudMinimapNexus;
                            this.mc_buildingHolder.AddChild(hudMinimapNexus);
                        }

                        hudMinimapNexus.Visible = true;
                        // Buildings are placed without the clamp that champions get.
                        hudMinimapNexus.X = c.Position.X * MapWidth;
                        hudMinimapNexus.Y = c.Position.Y * MapHeight;
                        hudMinimapNexus.RatioPosition = c.Position;
                        break;

                    case MinimapIconType.TOWER:
                        MobaHUDMinimapTower hudMinimapTower = null;
                        if (this.list_minimapObjs.TryGetValue(c.Character, out minimapObj))
                            hudMinimapTower = minimapObj as MobaHUDMinimapTower;

                        if (hudMinimapTower == null)
                        {
                            hudMinimapTower = new MobaHUDMinimapTower();
                            hudMinimapTower.Name = "mc_" + c.Character.Name;

                            hudMinimapTower.Model = c.Character;
                            hudMinimapTower.RefreshData();

                            this.list_minimapObjs[c.Character] = hudMinimapTower;
                            this.mc_buildingHolder.AddChild(hudMinimapTower);
                        }

                        hudMinimapTower.Visible = true;
                        hudMinimapTower.X = c.Position.X * MapWidth;
                        hudMinimapTower.Y = c.Position.Y * MapHeight;
                        hudMinimapTower.RatioPosition = c.Position;
                        break;

                    case MinimapIconType.MINION:
                        MobaHUDMinimapMinion hudMinimapMinion = null;
                        if (this.list_minimapObjs.TryGetValue(c.Character, out minimapObj))
                            hudMinimapMinion = minimapObj as MobaHUDMinimapMinion;

                        if (hudMinimapMinion == null)
                        {
                            hudMinimapMinion = new MobaHUDMinimapMinion();
                            hudMinimapMinion.Name = "mc_" + c.Character.Name;

                            // Unlike the other kinds, minion markers get RefreshData on every
                            // call, below, not only when they are created.
                            hudMinimapMinion.Model = c.Character;

                            this.list_minimapObjs[c.Character] = hudMinimapMinion;
                            this.mc_minionHolder.AddChild(hudMinimapMinion);
                        }

                        hudMinimapMinion.Visible = true;
                        hudMinimapMinion.RefreshData();
                        hudMinimapMinion.X = c.Position.X * MapWidth;
                        hudMinimapMinion.Y = c.Position.Y * MapHeight;
                        hudMinimapMinion.RatioPosition = c.Position;
                        break;

                    // Both creep sizes share one marker class; any size difference must come from
                    // that class using its Model.
                    case MinimapIconType.CREEP_SMALL:
                    case MinimapIconType.CREEP_BIG:
                        MobaHUDMinimapCreep hudMinimapCreep = null;
                        if (this.list_minimapObjs.TryGetValue(c.Character, out minimapObj))
                            hudMinimapCreep = minimapObj as MobaHUDMinimapCreep;

                        if (hudMinimapCreep == null)
                        {
                            hudMinimapCreep = new MobaHUDMinimapCreep();
                            hudMinimapCreep.Name = "mc_" + c.Character.Name;

                            hudMinimapCreep.Model = c.Character;
                            hudMinimapCreep.RefreshData();

                            this.list_minimapObjs[c.Character] = hudMinimapCreep;
                            this.mc_creepHolder.AddChild(hudMinimapCreep);
                        }

                        hudMinimapCreep.Visible = true;
                        hudMinimapCreep.X = c.Position.X * MapWidth;
                        hudMinimapCreep.Y = c.Position.Y * MapHeight;
                        hudMinimapCreep.RatioPosition = c.Position;
                        break;

                    case MinimapIconType.BOSS_NEUTRAL:
                    case MinimapIconType.BOSS_ENEMY:
                        MobaHUDMinimapBoss hudMinimapBoss = null;
                        if (this.list_minimapObjs.TryGetValue(c.Character, out minimapObj))
                            hudMinimapBoss = minimapObj as MobaHUDMinimapBoss;

                        if (hudMinimapBoss == null)
                        {
                            hudMinimapBoss = new MobaHUDMinimapBoss();
                            hudMinimapBoss.Name = "mc_" + c.Character.Name;

                            hudMinimapBoss.Model = c.Character;
                            hudMinimapBoss.RefreshData();

                            this.list_minimapObjs[c.Character] = hudMinimapBoss;
                            // Bosses share the creep holder, so they sit in the same layer as
                            // creeps, above buildings and below minions.
                            this.mc_creepHolder.AddChild(hudMinimapBoss);
                        }

                        hudMinimapBoss.Visible = true;
                        hudMinimapBoss.X = c.Position.X * MapWidth;
                        hudMinimapBoss.Y = c.Position.Y * MapHeight;
                        hudMinimapBoss.RatioPosition = c.Position;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the ratio position stored at the last refresh, not pixels. An unknown character
        /// gives Vector2.Zero, which looks the same as a marker stored at ratio (0,0). A hidden
        /// marker still returns its last position.
        /// </summary>
        public Vector2 GetMinimapObjPosByCharacter(CharacterComponent character)
        {
            Vector2 result = Vector2.Zero;
            MobaHUDMinimapObject minimapObj;
            if (list_minimapObjs.TryGetValue(character, out minimapObj))
                result = minimapObj.RatioPosition;

            return result;
        }

        public void ShowPing(MOBAPingType pingType, Vector2 pingPosition)
        {
            // One sound per ping, picked by type; Root?. skips the sound when the control has no
            // Root. Types not listed get the minimap select sound.
            switch (pingType)
            {
                case MOBAPingType.PING_CLICK_ATTACK:
                    Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_ping_attack");
                    break;

                case MOBAPingType.PING_CLICK_DEFEND:
                    Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_ping_defend");
                    break;

                case MOBAPingType.PING_CLICK_RALLY:
                    Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_ping_group_up");
                    break;

                case MOBAPingType.PING_HOVER_ATTACK:
                case MOBAPingType.PING_HOVER_ATTACK_SERVER:
                case MOBAPingType.PING_ATTACK_SERVER:
                    Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_ping_attack");
                    break;

                case MOBAPingType.PING_HOVER_DEFEND:
                case MOBAPingType.PING_DEFEND_SERVER:
                    Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_ping_defend");
                    break;

                default:
                    Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_ping_minimap_select");
                    break;
            }

            // Each of the three passes adds a marker and a ring, so one ping stacks three
            // identical markers and three rings. The index i staggers the rings' start times.
            for (int i = 0; i < 3; i++)
            {
                switch (pingType)
                {
                    // The hover and server cases below reuse these click icons and ring tints,
                    // except rally, which exists only as a click.
                    case MOBAPingType.PING_CLICK_ATTACK:
                        this.PlayMarkerAnimation(pingPosition, menuHUDmoba.hudmoba_icon_minimap_ping_attack);
                        this.PlayRingAnimation(i, pingPosition, 0xff5628);
                        break;

                    case MOBAPingType.PING_CLICK_DEFEND:
                        this.PlayMarkerAnimation(pingPosition, menuHUDmoba.hudmoba_icon_minimap_ping_defend);
                        this.PlayRingAnimation(i, pingPosition, 0x2eaff0);
                        break;

                    case MOBAPingType.PING_CLICK_RALLY:
                        this.PlayMarkerAnimation(pingPosition, menuHUDmoba.hudmoba_icon_minimap_ping_rally);
                        this.PlayRingAnimation(i, pingPosition, 0x68f139);
                        break;

                    case MOBAPingType.PING_HOVER_ATTACK:
                    case MOBAPingType.PING_HOVER_ATTACK_SERVER:
                    case MOBAPingType.PING_ATTACK_SERVER:
                        this.PlayMarkerAnimation(pingPosition, menuHUDmoba.hudmoba_icon_minimap_ping_attack);
                        this.PlayRingAnimation(i, pingPosition, 0xff5628);
                        break;

                    case MOBAPingType.PING_HOVER_DEFEND:
                    case MOBAPingType.PING_DEFEND_SERVER:
                        this.PlayMarkerAnimation(pingPosition, menuHUDmoba.hudmoba_icon_minimap_ping_defend);
                        this.PlayRingAnimation(i, pingPosition, 0x2eaff0);
                        break;

                    // Any ping type not listed falls back to the target icon.
                    default:
                        this.PlayMarkerAnimation(pingPosition, menuHUDmoba.hudmoba_icon_minimap_ping_target);
                        this.PlayRingAnimation(i, pingPosition, 0xffdc17);
                        break;
                }
            }
        }

        public void UpdateAnchorBound()
        {
            // Covers the background in the parent's coordinates: its top is -height*ScaleY because
            // the bitmap sits above the origin. Call again after a scale change, because the
            // bounds are only computed here.
            AnchorBounds = new Rectangle(0, -mc_miniMapBg.Height * ScaleY, mc_miniMapBg.Width * ScaleX, mc_miniMapBg.Height * ScaleY);
        }

        /// <summary>
        /// Icons are added to the top holder and remove themselves; the caller only gives a ratio
        /// position and an icon path.
        /// </summary>
        public void PlayMarkerAnimation(Vector2 position, string iconPath)
        {
            var mc_icon = new BitmapBase(iconPath);
            mc_icon.Name = "mc_icon";
            mc_icon.CenterH(); 
   
            // The rally icon is lifted so its lower part, about 70% down the bitmap, rests on the
            // ping point. Other icons are centered on it.
            if (iconPath == menuHUDmoba.hudmoba_icon_minimap_ping_rally)  
                mc_icon.Bitmap.Y = -mc_icon.Bitmap.Height * 0.7f;
            else
                mc_icon.CenterV(); 
     
            mc_icon.X = position.X * MapWidth;
            mc_icon.Y = position.Y * MapHeight;
            mc_pingHolder.AddChild(mc_icon);

            // Quick pulse: scales up to 1.15 and back once (Repeat 1 with yoyo), in tween duration
            // units.
            TweenLite.To(mc_icon, 40, new TweenLiteArgs { ScaleX = 1.15f, ScaleY = 1.15f, Repeat = 1, UseYoyo = true });
            // This tween changes no property; it only acts as a 1200-unit timer that removes the
            // icon. The parent check skips removal if it is already detached.
            TweenLite.To(mc_icon, 1200, new TweenLiteArgs { Ease = Linear.EaseNone, OnComplete = (tween, param) => { if (tween.Target.Parent != null) mc_pingHolder.RemoveChild(tween.Target); } });
        }

        /// <summary>
        /// index sets the start delay: 0, 350 and 700 for the three rings from ShowPing, so they
        /// expand one after another.
        /// </summary>
        public void PlayRingAnimation(int index, Vector2 position, uint color)
        {
            var mc_ring = new BitmapBase(menuMain.fx_circle_falloff);
            mc_ring.Name = "mc_ring";
            mc_ring.Center();
            mc_ring.X = position.X * MapWidth;
            mc_ring.Y = position.Y * MapHeight;
            mc_pingHolder.AddChild(mc_ring);

            // Tints the grey falloff circle with the ping color passed in by ShowPing.
            Colorize.Tint(mc_ring, color, 100);
            mc_ring.ScaleX = 0.1f;
            mc_ring.ScaleY = 0.1f;
            mc_ring.Alpha = 0.7f;
            // Starts hidden and is shown in OnStart, so a delayed ring does not sit still at scale
            // 0.1 before its tween begins. Over 1500 units it grows to 0.7 while alpha falls from
            // 0.7 to 0.1, and then it removes itself.
            mc_ring.Visible = false;
            TweenLite.To(mc_ring, 1500,
                new TweenLiteArgs { ScaleX = 0.7f, ScaleY = 0.7f, Alpha = 0.1f, Delay = index * 350, Ease = Linear.EaseNone, OnComplete = (tween, param) => { if (tween.Target.Parent != null) mc_pingHolder.RemoveChild(tween.Target); }, OnStart = (tween, param) => { tween.Target.Visible = true; } });
        }
    }
}
