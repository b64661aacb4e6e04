/*
 * Runs a credits screen with an auto-scrolling list of credit lines, covered by an invisible
 * three-by-three grid of numbered buttons that takes a hidden digit code. Init fills the parallel
 * types and texts lists with 19 blank lines and then one Name line per credit string. OnFocusIn
 * copies those lists into list_credits when the data is stale, creates the nine grid items and
 * starts the credits music. Touching the screen pauses scrolling, and moving or releasing resumes
 * it. A release is also routed to the grid button under the touch. Each tapped digit extends
 * inputBuffer, and a matching four-digit code triggers a debug action.
 */
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Utilities;


namespace UserInterface.Menus.Setting
{
	public class Credits : MenuBase, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// texts and types are parallel lists kept in step by AddLine, so index i of each describes
		/// the same line. OnFocusIn hands both to list_credits as arrays.
		/// </summary>
		private List<string> texts;

		private List<CreditsType> types;

		/// <summary>
		/// This is the pending timer that empties inputBuffer. Every tap kills it, so the buffer
		/// resets only after _duration passes with no further tap.
		/// </summary>
		private ITween tween_reset;

		private int _duration = 1500;

		/// <summary>
		/// Each code is compared with the whole buffer, and taps append itemIndex + 1, so only
		/// digits 1–9 occur. For example, tapping the seventh, eighth, ninth and first buttons
		/// builds "7891", which equals pwdForCheat.
		/// </summary>
		private string pwdForDebug = "1239";

		private string pwdForCheat = "7891";

		private string pwdForCrash = "1379";

		private string pwdForCheatMode = "3141";

		private string inputBuffer = "";

		private CreditsList list_credits;

		/// <summary>
		/// An invisible grid of nine buttons placed 102 units below the top of the menu, over the
		/// credits list.
		/// </summary>
		private ListBase list_doorKeys;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public Credits()
		{
			TitleStrId = "menu.settings_credits";
			Name = "menu_credits";
			ShowFreemiumBar = true;
		}

		protected override void Init()
		{
			base.Init();
			// Global List Door Keys
			{
				list_doorKeys = new ListBase();
				list_doorKeys.Name = "list_doorKeys";
				list_doorKeys.CreateItemFunction = new ListView.CreateItemDelegate(this.DoorKeyItemCreateHandler);
				list_doorKeys.Y = 102;

				AddChild(list_doorKeys);
			}

			// Setup
			Rectangle itemRect = Global.Master;
			itemRect.X = 30;
			// X becomes a 30-unit margin, and Width shrinks by both margins. For example, a master
			// width of 1000 gives items 940 wide starting at 30.
			itemRect.Width -= 2*itemRect.X;

			list_credits = new CreditsList(new ListSettings(new Ixtarex.Engine.UI.Controls.List.TopAlignedList(), typeof(TextBase), itemRect, itemRect));
			list_credits.Name = "list_credits";
			list_credits.LineSpacing = 10;

			// Left false so touch ends over the list are not stopped there and can still reach
			// this menu's CreditsTouchEnd.
			list_credits.PreventsTouchEndPropagation = false;
			list_credits.AddMask();

			AddChild(list_credits);

			types = new List<CreditsType>();
			texts = new List<string>();
	

			AddEmptyLines(19);
			Game.GameClientComponent c = Stage.World.Client as Game.GameClientComponent;
			string txtVersion = string.Format("{0} (server: {1})", c.ClientIdVersion, c.ServerClientIdVersion);
			// Each credit string becomes one Name-typed line after the blanks, kept in the order
			// GetCredits returns them.
			foreach (string txt in Stage.World.Credits.GetCredits())
			{
				AddLine(CreditsType.Name, txt);
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			this.TouchBegin += this.CreditsTouchBegin;
			this.TouchMove += this.CreditsTouchMove;
			this.TouchEnd += this.CreditsTouchEnd;
			list_doorKeys.ItemTouchEnd += this.DoorKeyItemTapHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			this.TouchBegin -= this.CreditsTouchBegin;
			this.TouchMove -= this.CreditsTouchMove;
			this.TouchEnd -= this.CreditsTouchEnd;
			list_doorKeys.ItemTouchEnd -= this.DoorKeyItemTapHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			Root.GetBridge<SoundBridge>()?.PlayMusic("m_credits");
			// The lists are handed over only when IsDataUpToDate is false. Setting ItemCount to 9
			// makes list_doorKeys build its cells through DoorKeyItemCreateHandler.
			if (!IsDataUpToDate)
			{
				list_credits.AutoScrollSpeed = 50;
				list_credits.Types = types.ToArray();
				list_credits.Lines = texts.ToArray();
				list_doorKeys.ItemCount = 9;
			}
		}

		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);
			// The music started in OnFocusIn stops here. The null-conditional calls skip sound
			// entirely when GetBridge returns null.
			Root.GetBridge<SoundBridge>()?.StopMusic("m_credits", true);
		}

		private DisplayObject DoorKeyItemCreateHandler(int itemIndex, object[] args)
	{		
		// Global List Control
		{
			// Calculate item's rectangle regarding the item's dimension
			// Return created element
			
			float w = Global.Master.Width * 0.33f;
			// Each cell is a third of the master width and a third of the height left below the
			// 102-unit offset, so nine cells tile the area under list_doorKeys.
			float h = (Global.Master.Height - 102) * 0.33f;

			SimpleButton button_number = new SimpleButton(); //button_number_mc
			{
				button_number.Name = "button_" + itemIndex;

				// Scale
				Ixtarex.Engine.UI.Flash.Display.Sprite g = Draw.DrawRectangle(w,h,0);
				// The rectangle is scaled to 95% so neighbouring cells keep a gap, and HitRect is
				// read from g after the scaling.
				g.ScaleX = 0.95f;
				g.ScaleY = 0.95f;

				button_number.Content.AddChildAt(g, 0);
				button_number.HitRect = new Rectangle(0,0, g.Width, g.Height);
				
				button_number.Label = (itemIndex+1).ToString();
				button_number.Textfield.X = 0;
				button_number.Textfield.Y = 0;
				button_number.Textfield.Width = w;
				button_number.Textfield.Height = h;
				
				button_number.Textfield.FontSize = 80;
				// Alpha 0 and a null touch sound keep the keypad invisible and silent, while
				// CreditsTouchEnd still routes releases to it.
				button_number.Alpha = 0;

				// Cells fill row by row. Index 4 gives column 4 % 3 = 1 and row 4 / 3 = 1, so X =
				// w and Y = h.
				button_number.X = (itemIndex%3)*w;
				button_number.Y = (itemIndex/3)*h;

				button_number.SfxTouchEnd = null;
			}
			
			return button_number;
		}
	}

		private void DoorKeyItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			inputBuffer += (e.ItemIndex + 1).ToString();

			// Cancelling the pending reset on every tap lets a code be entered slowly, as long as
			// each gap stays under _duration.
			if(tween_reset != null)
				tween_reset.Kill();
			tween_reset = null;
			
			if(inputBuffer.Equals(pwdForCheat))
			{
				inputBuffer = "";

				// The cheat and debug codes empty the buffer before pushing their menu, so the
				// next tap starts a fresh code.
				MenuStack.Push(typeof(UserInterface.Menus.Debug.Cheat.Cheat));
			}
			else if(inputBuffer.Equals(pwdForDebug))
			{
				inputBuffer = "";

				Root.PushDebugMenu();
			}
			else if(inputBuffer.Equals(pwdForCrash))
			{
				// do a null reference exception on purpose
				List<int> null_c = null;
				null_c.Add(0);
			}
			else if(inputBuffer.Equals(pwdForCheatMode))
			{
				if (Root.Profile != null)
				{
					Root.Profile.CheatModeRequested = true;
				}
			}
			else
				tween_reset = Utilities.TweenMax.To(this, _duration, 
				                                    new { OnComplete = (TweenDelegate)OnResetHandler });

		}
		
		private void OnResetHandler(ITween tween, object param)
		{
			inputBuffer= "";
		}

		private void CreditsTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// Each release is hit-tested against every grid button in this menu's coordinates. It
			// is forwarded to the first button whose bounds contain the point, and items that are
			// not SimpleButtons are skipped.
			for(int i = 0 ; i < list_doorKeys.ItemCount ; ++i)
			{
				SimpleButton btn= list_doorKeys.GetItemByDataIndex(i) as SimpleButton;
				if(btn == null)
					continue;


				Ixtarex.Engine.UI.Flash.Geom.Vector2 pt = GlobalToLocal(touchEvent.StagePos);
				if(btn.GetBounds(this).ContainsPoint(pt))
				{
					btn.DispatchTouchEnd(touchEvent);
					break;
				}
			}
			// Any release resumes auto-scroll at 50 after CreditsTouchBegin set it to 0.
			list_credits.AutoScrollSpeed = 50;
		}



		private void CreditsTouchMove(object sender, TouchEventArgs touchEvent)
		{
			list_credits.AutoScrollSpeed = 50;
		}

		private void CreditsTouchBegin(object sender, TouchEventArgs touchEvent)
		{
			list_credits.AutoScrollSpeed = 0;
		}

		private void AddEmptyLines(int count)
		{
			// The pre-decrement runs the body exactly count times: count 3 adds three lines, and
			// count 0 or less adds none.
			while (--count >= 0)
			{
				AddLine(CreditsType.SubCategory, " ");
			}
		}

		private void AddLine(CreditsType type, string text)
		{
			types.Add(type);
			texts.Add(text);
		}
		
		#region Fast Access
		/// <summary>
		/// Tokens 1–11 at level 0 write this class's fields with a cast, so value must match each
		/// field's type (a boxed int for _duration). Higher levels go to MenuBase one level down,
		/// and unknown tokens throw FastAccessException.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
					case 1 : texts = (List<string>)value; return;
					case 2 : types = (List<CreditsType>)value; return;
					case 3 : _duration = (int)value; return;
					case 4 : pwdForDebug = (string)value; return;
					case 5 : pwdForCheat = (string)value; return;
					case 6 : pwdForCrash = (string)value; return;
					case 7 : pwdForCheatMode = (string)value; return;
					case 8 : inputBuffer = (string)value; return;
					case 9 : tween_reset = (ITween)value; return;
					case 10 : list_credits = (CreditsList)value; return;
					case 11 : list_doorKeys = (ListBase)value; return;
					default : break;
				}
			}
			else
			{
				base.InternalSetFastValue(token, level - 1, value);
				return;
			}

			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		/// <summary>
		/// Reads use the same token numbers, level forwarding and exception as SetFastValue.
		/// </summary>
		object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
					case 1 : return texts;
					case 2 : return types;
					case 3 : return _duration;
					case 4 : return pwdForDebug;
					case 5 : return pwdForCheat;
					case 6 : return pwdForCrash;
					case 7 : return pwdForCheatMode;
					case 8 : return inputBuffer;
					case 9 : return tween_reset;
					case 10 : return list_credits;
					case 11 : return list_doorKeys;
					default : break;
				}
			}
			else
			{
				return base.InternalGetFastValue(token, level - 1);
			}

			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so concurrent first calls cannot
		/// build __FastAccessMap twice.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static new int InternalLookupFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if(__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(11)
				{
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "texts"           ), 1 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "types"           ), 2 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "_duration"      ), 3 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "pwdForDebug"    ), 4 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "pwdForCheat"    ), 5 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "pwdForCrash"    ), 6 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "pwdForCheatMode"), 7 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "inputBuffer"    ), 8 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "tween_reset"    ), 9 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "list_credits"   ), 10 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Credits", "list_doorKeys"  ), 11 },
				};
			}
			
			int token;
			if(__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				// The field index stays in the low bits and the level goes into bits 24 and up.
				// For example, "inputBuffer" at level 2 gives 8 | (2 << 24) = 33554440.
				token |= level << 24;
			}
			else
			{
				// Keys not declared here are looked up in MenuBase's map with the level raised by
				// one, which SetFastValue and GetFastValue later undo.
				token = MenuBase.InternalLookupFastToken(fastTokenKey, level+1);
			}

			return token;
		}
		#endregion
	}
}
