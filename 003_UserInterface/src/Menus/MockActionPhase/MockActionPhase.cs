/*
 * Shows a placeholder action-phase screen with three buttons and a 40-step countdown that ends in
 * a win when it runs out. Init builds the controls and schedules the first tick; each
 * ReduceSeconds tick reschedules the next until zero. The Win button and the expired countdown
 * take the same route: a busy indicator opens under "MockActionPhaseBeatLevel", DebugBeatLevel is
 * requested, and DebugBeatLevelCallback closes the indicator and then pushes Victory or shows an
 * alert. Every button handler first cancels the pending tick, so the countdown cannot finish after
 * the player has chosen. The IFastAccess members read and write the nine fields by integer token.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Utilities;

namespace UserInterface.Menus.MockActionPhase
{
	public class MockActionPhase : MenuBase, IFastAccess
	{
		/// <summary>
		/// Turns off the freemium bar and the shared background, because Init draws its own
		/// background rectangle.
		/// </summary>
		public MockActionPhase()
		{
			Name = "menu_actionPhase"; 	
			ShowFreemiumBar = false;
            BackgroundType = BackgroundType.None;
		}

        protected override void Init()
        {
            base.Init();

            // Drawn at a fixed 2048 by 1154. OnFocusIn later stretches it to the real stage size.
            mc_background = Draw.DrawRectangle(0, 0, 2048, 1154, 0x333333);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            _timerText = new TextBase();
            _timerText.Name = "timerText";
            _timerText.X = 50;
            _timerText.Y = 550;
            _timerText.FontSize = 80;
            _timerText.TextColor = 0xD5CCB2;
            _timerText.Width = 1948;
            _timerText.Text = "You will automatically win in:";
            AddChild(_timerText);

            _timeLeftText = new TextBase();
            _timeLeftText.Name = "timeLeftText";
            _timeLeftText.X = 50;
            _timeLeftText.Y = 750;
            _timeLeftText.FontSize = 80;
            _timeLeftText.TextColor = 0xD5CCB2;
            _timeLeftText.Width = 1948;
            // The starting text matches the _currentSeconds value set at the end of Init. The
            // first tick overwrites it with 39.
            _timeLeftText.Text = "40";
            AddChild(_timeLeftText);
            
			btn_win = new PlaceholderButton(300, 200, 0xD36300);
			btn_win.Name = "btn_win";
			btn_win.Anchor(Control.HAnchorType.Right, 25);
			btn_win.Anchor(Control.VAnchorType.Bottom, 10);
			btn_win.Label = "Win";
			AddChild(btn_win);

			btn_play = new PlaceholderButton(300, 200, 0xD36300);
			btn_play.Name = "btn_play";
			btn_play.Anchor(Control.HAnchorType.Center, 0);
			btn_play.Anchor(Control.VAnchorType.Bottom, 10);
			btn_play.Label = "Play";
			AddChild(btn_play);

			btn_lose = new PlaceholderButton(300, 200, 0xD36300);
			btn_lose.Name = "btn_lose";
			btn_lose.Anchor(Control.HAnchorType.Left, 25);
			btn_lose.Anchor(Control.VAnchorType.Bottom, 10);
			btn_lose.Label = "Lose";
			AddChild(btn_lose);

			tf_actionPhase = new TextBase();
			tf_actionPhase.Name = "tf_actionPhase";
			tf_actionPhase.X = 50;
			tf_actionPhase.Y = 350;
			tf_actionPhase.FontSize = 102;
			tf_actionPhase.TextColor = 0xD5CCB2;
			tf_actionPhase.Width = 1948;
			tf_actionPhase.Text = "Action Phase";
			AddChild(tf_actionPhase);

            // The first tick lowers 40 to 39, so there are 40 ticks in all. The fortieth tick
            // reaches zero and triggers the win.
            _currentSeconds = 40;
            _delayedCall = Tween.DelayedCall(1000, ReduceSeconds);
        } // end function Init()

		/// <summary>
		/// Attaches the three touch handlers. UnregisterFocusedListeners must detach exactly the
		/// same set, or a handler would stay attached or run twice after the menu gains focus
		/// again.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
            base.RegisterFocusedListeners();
			btn_lose.TouchEnd += LoseTouchEndHandler;
			btn_play.TouchEnd += PlayTouchEndHandler;
			btn_win.TouchEnd += WinTouchEndHandler;
		} // end function RegisterFocusedListeners()

		protected override void UnregisterFocusedListeners()
		{
            base.UnregisterFocusedListeners();
			btn_lose.TouchEnd -= LoseTouchEndHandler;
			btn_play.TouchEnd -= PlayTouchEndHandler;
			btn_win.TouchEnd -= WinTouchEndHandler;
		} // end function UnregisterFocusedListeners()

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            PositionUtilities.SetFullScreen(mc_background, Stage);
            // Suspends notifications under the key "KEY_ROOT" while this screen has focus.
            Root.GetBridge<NotificationBridge>().SuspendNotifications("KEY_ROOT");
        }

		/// <summary>
		/// Kills the pending countdown tick before pushing Defeat. Without this, a later tick could
		/// still reach zero and request a win after the defeat screen is shown.
		/// </summary>
		protected virtual void LoseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
            if(_delayedCall != null)
            {
                _delayedCall.Kill(false);
                _delayedCall = null;
            }

			MenuStack.Push(typeof(Defeat));

		} // end function LoseTouchEndHandler()

		/// <summary>
		/// Stops the countdown in every game mode. Only Scenario mode goes on to request a level.
		/// In any other mode the countdown simply stays stopped.
		/// </summary>
		private void PlayTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
            if(_delayedCall != null)
            {
                _delayedCall.Kill(false);
                _delayedCall = null;
            }
			switch(Root.ActiveGameMode)
			{
				case RootManager.MenuGameMode.Scenario:
					
					// This transaction key must match the one ended in PlayLevelCallback.
					Root.GetControl<Throbber>().TransactionBegin("MockActionPhasePlayLevel");
					
					Root.GetBridge<GameplayBridge>().PlayLevel(PlayLevelCallback);
					
					break;

				default:
					break;
			} // end switch

		} // end function PlayTouchEndHandler()

		/// <summary>
		/// Returns before ending the transaction if Root is gone by the time the request completes.
		/// On SUCCESS the callback does nothing more.
		/// </summary>
		private void PlayLevelCallback(Game.StartMissionResult obj)
		{
            if(Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("MockActionPhasePlayLevel");

            if(obj.SubStatus != Game.StartMissionStatus.SUCCESS)
            {
                // Uses "Unspecified error" when the result has a null or empty message.
                Root.GetControl<GenericAlert>().Alert(
                    String.IsNullOrEmpty(obj.ErrorMessage) ? "Unspecified error" : obj.ErrorMessage,
                    "",
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel"
                    );
            }
            
		}

		/// <summary>
		/// Uses the same transaction key and callback as the expired countdown, so both routes end
		/// in DebugBeatLevelCallback.
		/// </summary>
		protected virtual void WinTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
            if(_delayedCall != null)
            {
                _delayedCall.Kill(false);
                _delayedCall = null;
            }

            Root.GetControl<Throbber>().TransactionBegin("MockActionPhaseBeatLevel");

            Root.GetBridge<GameplayBridge>().DebugBeatLevel(DebugBeatLevelCallback);

		} // end function WinTouchEndHandler()

        /// <summary>
        /// Runs once per scheduled delay. If Stage or Root is null, it returns without
        /// rescheduling, and the countdown stops for good.
        /// </summary>
        private void ReduceSeconds(object param)
        {
            if ((Stage == null) || (Root == null))
            {
                return;
            }

            // Clears the field first, because the tween that called this method has already fired.
            // The field is set again only if another tick is scheduled.
            _delayedCall = null;

            _currentSeconds--;
            _timeLeftText.Text = _currentSeconds.ToString();
            
            // At zero the screen takes the same route as the Win button. Otherwise the next tick
            // is scheduled with the same 1000 delay, giving evenly spaced steps.
            if(_currentSeconds == 0)
            {
                Root.GetControl<Throbber>().TransactionBegin("MockActionPhaseBeatLevel");

                Root.GetBridge<GameplayBridge>().DebugBeatLevel(DebugBeatLevelCallback);
            }
            else
            {
                _delayedCall = Tween.DelayedCall(1000, ReduceSeconds);
            }
        }

        /// <summary>
        /// Shared by the Win button and the expired countdown. It ends the
        /// "MockActionPhaseBeatLevel" transaction, then pushes Victory only when StatusCode is OK.
        /// </summary>
        private void DebugBeatLevelCallback(Game.MissionResult result)
        {
            if(Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("MockActionPhaseBeatLevel");

            if (result.StatusCode == Game.MissionResult.Status.OK)
            {
                MenuStack.Push(typeof(Victory));
            }
            else
            { 
                // Uses "Error connecting to the server" when the result has a null or empty
                // message.
                Root.GetControl<GenericAlert>().Alert(
                    String.IsNullOrEmpty(result.ErrorMessage) ? "Error connecting to the server" : result.ErrorMessage,
                    "",
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel"
                    );
            }
        }


private TextBase tf_actionPhase;
private PlaceholderButton btn_lose;
private PlaceholderButton btn_play;
private PlaceholderButton btn_win;
private Sprite mc_background;
private TextBase _timerText;
private TextBase _timeLeftText;
/// <summary>
/// Holds the pending countdown tick, or null when none is scheduled. The handlers check this field
/// before calling Kill.
/// </summary>
private Tween _delayedCall;
/// <summary>
/// Counts down from 40, lowered by one in each ReduceSeconds call.
/// </summary>
private int _currentSeconds;

								/// <summary>
								/// Writes a field chosen by token 1 to 9 when level is 0. For
								/// example, token 4 sets btn_win. A nonzero level is passed to
								/// __n93c51a8a61f0a7dde6eca4fe with level minus one. An unknown
								/// token throws FastAccessException.
								/// </summary>
								void IFastAccess.SetFastValue(int token, int level, object value) { if (level != 0) base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); else { switch(token) { case 1: this.tf_actionPhase = (global::UserInterface.Components.TextBase)value; break; case 2: this.btn_lose = (global::UserInterface.Controls.CommonButtons.PlaceholderButton)value; break; case 3: this.btn_play = (global::UserInterface.Controls.CommonButtons.PlaceholderButton)value; break; case 4: this.btn_win = (global::UserInterface.Controls.CommonButtons.PlaceholderButton)value; break; case 5: this.mc_background = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value; break; case 6: this._timerText = (global::UserInterface.Components.TextBase)value; break; case 7: this._timeLeftText = (global::UserInterface.Components.TextBase)value; break; case 8: this._delayedCall = (global::Ixtarex.Engine.UI.Animation.Tween)value; break; case 9: this._currentSeconds = (int)value; break; default: throw new FastAccessException(token); } }  }
															/// <summary>
															/// Mirrors SetFastValue for reads, using the same
															/// tokens and the same delegation when level is not
															/// 0. Token 9 returns _currentSeconds boxed as
															/// object.
															/// </summary>
															object IFastAccess.GetFastValue(int token, int level) { if (level != 0) return base.__n7e112281d370f3d69a0cd4d1(token, level - 1); switch(token) { case 1: return this.tf_actionPhase;case 2: return this.btn_lose;case 3: return this.btn_play;case 4: return this.btn_win;case 5: return this.mc_background;case 6: return this._timerText;case 7: return this._timeLeftText;case 8: return this._delayedCall;case 9: return this._currentSeconds;default: throw new FastAccessException(token); } }
 /// <summary>
 /// Builds the name-to-token dictionary on first use. The Synchronized attribute locks this static
 /// method, so concurrent first calls fill the dictionary once. A hit returns the token with the
 /// level in bits 24 and up: btn_win at level 2 gives 4 | (2 &lt;&lt; 24) = 33554436. A miss is
 /// passed to MenuBase.brk with level plus one.
 /// </summary>
 private static global::System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;[MethodImpl(MethodImplOptions.Synchronized)]protected static int aiv(FastTokenKey fastTokenKey, int level) { if (__FastAccessMap == null) {  __FastAccessMap = new global::System.Collections.Generic.Dictionary<FastTokenKey, int>(9) { {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "tf_actionPhase"), 1}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "btn_lose"), 2}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "btn_play"), 3}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "btn_win"), 4}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "mc_background"), 5}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "_timerText"), 6}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "_timeLeftText"), 7}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "_delayedCall"), 8}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MockActionPhase.MockActionPhase", "_currentSeconds"), 9} }; }  int value; if (!__FastAccessMap.TryGetValue(fastTokenKey, out value)) return MenuBase.brk(fastTokenKey, level + 1); else return value | (level << 24); }
}
}
