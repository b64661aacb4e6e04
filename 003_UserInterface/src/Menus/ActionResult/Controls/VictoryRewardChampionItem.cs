/*
 * Shows one champion's post-victory reward row on top of the inherited portrait: an experience
 * gain line, an experience bar with a star particle emitter riding its fill edge, and a level
 * label that either announces a level-up with a glow pulse or shows the current level. Callers set
 * Experience, LevelPercent and HasLeveledUp. They start and fade the particles with TurnOnParticle
 * and KillParticle. The IFastAccess members and GetFastAccessToken map numeric tokens to the
 * fields and properties declared here. Unknown names and non-zero levels go on to the
 * ChampionPortraitItem layer beneath.
 */
using System;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Utilities;
using UserInterface.Managers;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using System.Collections.Generic;

using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;


namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardChampionItem : ChampionPortraitItem, IFastAccess
	{
		/// <summary>
		/// Built by GetFastAccessToken on its first call and then shared by all instances; it maps
		/// this class's member names to tokens 1 to 16.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		/// <summary>
		/// Backing values for Experience, HasLeveledUp and Glow; SetFastValue tokens 1 to 3 write
		/// them directly, skipping the setters' display updates.
		/// </summary>
		private int _experience;
		private bool _hasLeveledUp;
		private int _glow;
		
		private LinearParticle mc_particle;
		private TextBase tf_experience;
		private TextBase tf_levelUp;
		private Sprite mc_levelUp;
		private ProgressBar cmp_level;
		
		#region Properties
		public int Experience
		{
			get { return _experience; }
			// Every assignment rewrites the experience text, e.g. 150 becomes "+150 " followed by
			// the localized XP word.
			set { _experience = value;
				
				DisplayExperience();
			}
		}
		
		public float LevelPercent
		{
			get	{
				return cmp_level.Percent;
			}
			
			set	{
				cmp_level.Percent = value;

				// Keeps the particle emitter at the bar's fill edge: the mask's right bound,
				// measured in this item's coordinates, becomes the emitter's X, so the emitter
				// moves each time the percent changes.
				mc_particle.X = cmp_level.AssetMask.GetBounds(this).Right;
			}
		}
		
		public bool HasLeveledUp
		{
			get	{ return _hasLeveledUp; }
			set	{ _hasLeveledUp = value;
				
				// A level-up shows the localized level-up text and pulses its glow; otherwise the
				// label shows the localized level word and the inherited Level, e.g. a space and
				// then 7.
				if (_hasLeveledUp)
				{
					tf_levelUp.Text = LocalizationManager.FromStringID("menu.common_level_up");
					
					TweenDelegate a = delegate(ITween tween, object param)
	                {
	                	tf_levelUp.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {};
	                };
	
	                // Tweens this item's Glow property to 5 over 300 time units and, with Repeat 1
	                // and yoyo, back again once at a linear rate; the update callback empties the
	                // label's filter list on each tween step.
	                TweenMax.To(this, 300, new { Glow = 5, Repeat = 1, UseYoyo = true, Ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Linear.EaseNone), OnUpdate = a });
				}
				else
				{
					tf_levelUp.Text = LocalizationManager.FromStringID("menu.common_level_lower") + " " + Level;
				}
				
				// Both branches make the label visible, even when the constructor or IsEmpty had
				// hidden it.
				tf_levelUp.Visible = true;
			}
			
		}
		
		public int Glow
		{
			get { return _glow; }
			set
			{
				// Each set replaces the label's whole filter list with one white GlowFilter built
				// from the _glow field, so any other filter placed on the label is dropped.
				tf_levelUp.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {new GlowFilter(Color32.FromARGB(0xFFFFFFFF), _glow, 0, 2, false)};

				_glow = value;
			}
		}
		
		/// <summary>
		/// Hides the base property with new, so the extra step below runs only when IsEmpty is set
		/// through a VictoryRewardChampionItem reference; a set through a ChampionPortraitItem
		/// reference skips it.
		/// </summary>
		public new bool IsEmpty
		{
			get { return base.IsEmpty; }
			set	{ base.IsEmpty = value;
				
				// Setting false shows the label even before HasLeveledUp was set, in which case it
				// still holds the constructor's level-up text.
				tf_levelUp.Visible = !value;
			}
		}
		
		// level up
		public TextBase LevelUpTF
		{
			get { return tf_levelUp; }
			private set { tf_levelUp = value; }
		}
		public Sprite AssetLevelUp
		{
			get { return mc_levelUp; }
			private set { }
		}
		
		public ProgressBar LevelProgressBar
		{
			get { return cmp_level; }
			private set { cmp_level = value; }
		}
		#endregion
		
		public VictoryRewardChampionItem()
			:base()
		{
			// tf_experience
			tf_experience = new TextBase();
			
			tf_experience.Name = "tf_experience";
			tf_experience.X = 80;
			tf_experience.Y = 12;
			tf_experience.FontName = "Roboto";
			tf_experience.FontSize = 30;
			tf_experience.TextColor = 0xD0D6F5;
			tf_experience.Align = TextFormatAlign.Left;
			tf_experience.Width = 220;
			
			AddChild(tf_experience);
			
			// cmp_level
			cmp_level = new ProgressBar(menuVictory.victory_xpBar_empty, menuVictory.victory_xpBar_full, 0);
			
			cmp_level.Name = "cmp_level";
			cmp_level.X = 82;
			cmp_level.Y = -52;
			
			AddChild(cmp_level);

			// levelUpper
			mc_levelUp = new Sprite();

			// The level label lives inside this container, offset 110 to the left, so it lands at
			// X 69 in item coordinates, at Y -82 above the bar's -52.
			mc_levelUp.X = 179;
			mc_levelUp.Y = -82;
			mc_levelUp.MouseChildren = false;
			mc_levelUp.MouseEnabled  = false;

				// LevelUp txt
				tf_levelUp = new TextBase();

				tf_levelUp.Name = "tf_levelUp";
				tf_levelUp.X = -110;
				tf_levelUp.FontName = "BebasNeue";
				tf_levelUp.FontSize = 40;
				tf_levelUp.TextColor = 0xEAECF6;
				
				tf_levelUp.Text = LocalizationManager.FromStringID("menu.common_level_up");

				tf_levelUp.Width = 220;
				// Hidden until HasLeveledUp is set or IsEmpty is set to false.
				tf_levelUp.Visible = false;
				
				mc_levelUp.AddChild(tf_levelUp);

			AddChild (mc_levelUp);

			// debris
			mc_particle = new LinearParticle(commonIcons.icon_star, 40, 0xFFFFFF, 15, 43);

			// Same Y as the bar so the emitter sits on its line; its X comes only from the
			// LevelPercent setter, so it stays at 0 until that is set.
			mc_particle.Y = -52;

			AddChild(mc_particle);
			
			// Widens the inherited bounds by 200 so they also cover the experience text and bar
			// placed to the right of the portrait.
			BoundsRect = new Rectangle(BoundsRect.X, BoundsRect.Y, BoundsRect.Width + 200, BoundsRect.Height);
			MouseEnabled = false;
		}
		
		public void TurnOnParticle()
		{
			// Alpha is restored first because KillParticle fades it to 0; starting without the
			// reset would emit invisible particles.
			mc_particle.Alpha = 1;
			mc_particle.Start();
		}
		
		public void KillParticle()
		{
			// Only fades the emitter out over 500 time units and does not stop it, so
			// TurnOnParticle can bring it back at full alpha.
			TweenMax.To(mc_particle, 500, new { Alpha = 0f });
		}
		
		protected override void RefreshEmptyDisplay()
		{
			base.RefreshEmptyDisplay();

			// After the base refresh, the bar, experience text and level label all follow IsEmpty,
			// so an empty slot shows only what the base class draws.
			cmp_level.Visible = !IsEmpty;
			tf_experience.Visible = !IsEmpty;
			tf_levelUp.Visible = !IsEmpty;
		}
		
		private void DisplayExperience()
		{
			tf_experience.Text = "+" + _experience + " " + LocalizationManager.FromStringID("menu.common_xp");
		}
		
		/// <summary>
		/// Level 0 addresses this class: tokens 1 to 8 write fields with no side effects, while 9
		/// to 16 go through the property setters, so e.g. token 9 also redraws the experience text.
		/// A non-zero level is passed to the base with one level removed. Unknown tokens throw
		/// FastAccessException, and a value of the wrong boxed type fails at its cast.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
			else
			{
				switch (token)
				{
					case 1:
					{
					_experience = ((global::System.Int32) value);
					break;
					}
					case 2:
					{
					_hasLeveledUp = ((global::System.Boolean) value);
					break;
					}
					case 3:
					{
					_glow = ((global::System.Int32) value);
					break;
					}
					case 4:
					{
					mc_particle = ((global::UserInterface.Controls.CommonMisc.LinearParticle) value);
					break;
					}
					case 5:
					{
					tf_experience = ((global::UserInterface.Components.TextBase) value);
					break;
					}
					case 6:
					{
					tf_levelUp = ((global::UserInterface.Components.TextBase) value);
					break;
					}
					case 7:
					{
					mc_levelUp = ((global::Ixtarex.Engine.UI.Flash.Display.Sprite) value);
					break;
					}
					case 8:
					{
					cmp_level = ((global::UserInterface.Components.ProgressBar) value);
					break;
					}
					// Property
					case 9:
					{
					this.Experience = ((global::System.Int32) value);
					break;
					}
					// Property
					case 10:
					{
					this.LevelPercent = ((global::System.Single) value);
					break;
					}
					// Property
					case 11:
					{
					this.HasLeveledUp = ((global::System.Boolean) value);
					break;
					}
					// Property
					case 12:
					{
					this.Glow = ((global::System.Int32) value);
					break;
					}
					// Property
					case 13:
					{
					this.IsEmpty = ((global::System.Boolean) value);
					break;
					}
					// Property
					case 14:
					{
					this.LevelUpTF = ((global::UserInterface.Components.TextBase) value);
					break;
					}
					// Property
					case 15:
					{
					this.AssetLevelUp = ((global::Ixtarex.Engine.UI.Flash.Display.Sprite) value);
					break;
					}
					// Property
					case 16:
					{
					this.LevelProgressBar = ((global::UserInterface.Components.ProgressBar) value);
					break;
					}
					default:
					{
						throw new FastAccessException(token);
					}
				}
			}
		}
		
		/// <summary>
		/// Mirrors SetFastValue: level 0 reads the field or property matching the token, higher
		/// levels go to the base with level minus one, and unknown tokens throw
		/// FastAccessException.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				switch (token)
				{
					case 1:
					{
					return _experience;
					}
					case 2:
					{
					return _hasLeveledUp;
					}
					case 3:
					{
					return _glow;
					}
					case 4:
					{
					return mc_particle;
					}
					case 5:
					{
					return tf_experience;
					}
					case 6:
					{
					return tf_levelUp;
					}
					case 7:
					{
					return mc_levelUp;
					}
					case 8:
					{
					return cmp_level;
					}
					// Property
					case 9:
					{
					return this.Experience;
					}
					// Property
					case 10:
					{
					return this.LevelPercent;
					}
					// Property
					case 11:
					{
					return this.HasLeveledUp;
					}
					// Property
					case 12:
					{
					return this.Glow;
					}
					// Property
					case 13:
					{
					return this.IsEmpty;
					}
					// Property
					case 14:
					{
					return this.LevelUpTF;
					}
					// Property
					case 15:
					{
					return this.AssetLevelUp;
					}
					// Property
					case 16:
					{
					return this.LevelProgressBar;
					}
					default:
					{
						throw new FastAccessException(token);
					}
				}
			}
		}

		/// <summary>
		/// Synchronized locks on the type, so the lazy map build below runs once even when threads
		/// call this together.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int> {
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "_experience"), 1 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "_hasLeveledUp"), 2 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "_glow"), 3 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "mc_particle"), 4 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "tf_experience"), 5 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "tf_levelUp"), 6 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "mc_levelUp"), 7 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "cmp_level"), 8 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "Experience"), 9 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "LevelPercent"), 10 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "HasLeveledUp"), 11 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "Glow"), 12 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "IsEmpty"), 13 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "LevelUpTF"), 14 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "AssetLevelUp"), 15 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem", "LevelProgressBar"), 16 },
				};
			}

			// A token found here is tagged with the caller's level in bits 24 and up, e.g. Glow at
			// level 1 gives 12 | 1 << 24 = 16777228. A miss asks ChampionPortraitItem.bqi with
			// level + 1, since its members sit one class further along the hierarchy.
			int result;
			
			// Look for a token
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// If token has not been found, ask base class
				result = ChampionPortraitItem.bqi(fastTokenKey, level + 1);
			}
			else
			{
				// Register level
				result |= level << 24;
			}

			return result;
		}
	}
}
