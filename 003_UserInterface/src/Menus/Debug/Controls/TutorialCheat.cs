/*
 * A debug popup that shows the tutorial the tutorial bridge reports as current and lets a tester
 * skip it. Show calls RefreshData, which reads the current id and fills the text with its id,
 * description, step count, first step exit condition and next id. Next ends the current tutorial
 * through the bridge, sets HasChanged and refreshes. Once HasChanged is set, Close shows an alert
 * instead of removing the popup. The bridge is fetched in Init and cleared in Destroy, so Show and
 * the handlers rely on Init having run.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
namespace UserInterface.Menus.Debug.Controls
{
    public class TutorialCheat : PopUp, IFastAccess
    {
        #region Properties
        private TutorialBridge _tutorialBridge;

        private CloseButton btn_close;
        private TextBase tf_title;
        private TextBase tf_text;
        private SimpleButton btn_next;

        /// <summary>
        /// Set by the first Next tap and never reset in this class; once true it blocks closing
        /// through the close button.
        /// </summary>
        public bool HasChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Overwritten on every RefreshData with the bridge's current tutorial id.
        /// </summary>
        public string CurrentTutorialId
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        public TutorialCheat()
        {
            Name = "ui_tutorialCheat";
        }

        protected override void Init()
        {
            base.Init();

            // The background is added first so the text and buttons added after it sit above it.
            var bg = new BitmapBase(Assets.menuPopup.popup_strechable);
            bg.Name = "mc_background";
            mc_content.AddChild(bg);


            btn_next = new SimpleButton(Assets.commonButton.btn_square_small, true);
            btn_next.Name = "btn_next";
            btn_next.X = 490;
            btn_next.Y = 370;
            btn_next.Label = "Next";
            mc_content.AddChild(btn_next);

            tf_text = new TextBase();
            tf_text.Name = "tf_currentStep";
            tf_text.X = 62;
            tf_text.Y = 177;
            tf_text.Width = 874;
            tf_text.FontName = "Roboto";
            tf_text.FontSize = 30;
            tf_text.TextColor = 0xEAECF6;
            tf_text.Multiline = true;
            tf_text.MouseEnabled = false;
            tf_text.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Center;
            tf_text.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.None;
            tf_text.Multiline = true;
            mc_content.AddChild(tf_text);

            tf_title = new TextBase();
            tf_title.Name = "tf_currentTutorial";
            tf_title.X = 62;
            tf_title.Y = 77;
            tf_title.Width = 874;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xEAECF6;
            tf_title.Text = "Tutorial cheats";
            mc_content.AddChild(tf_title);

            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.X = 900;
            btn_close.Y = 80;

            mc_content.AddChild(btn_close);

            // Centering uses mc_content's size, so it must stay after every child is added. For
            // example, a master width of 1920 and a content width of 1000 give X = 460.
            mc_content.X = (Config.Global.Master.Width - mc_content.Width) * 0.5f;
            mc_content.Y = (Config.Global.Master.Height - mc_content.Height) * 0.5f;

            BlockerAlpha = 0.8f;

            _tutorialBridge = Root.GetBridge<TutorialBridge>();
        }

        protected override void Destroy()
        {
            base.Destroy();

            _tutorialBridge = null;
        }
        #endregion

        #region Event Handlers

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_next.TouchEnd += NextTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_next.TouchEnd -= NextTouchEndHandler;
        }

        public override void Show()
        {
            // Refreshing on every Show makes the text match the bridge's state each time the popup
            // opens.
            base.Show();
            RefreshData();
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (HasChanged)
            {
                // The return keeps the popup open, so after a skip the tester sees the restart
                // warning instead.
                Root.GetControl<GenericAlert>().Alert("You modified (hence broke) the tutorial. You need to restart the game to safetly proceed" , "",
        "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
                return;
            }

            Parent.RemoveChild(this);
        }

        private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            HasChanged = true;
            // The tutorial ended is the one shown; RefreshData then displays whatever the bridge
            // reports as current next.
            _tutorialBridge.EndTutorial(CurrentTutorialId, true);
            RefreshData();
        }
        #endregion

        #region Others
        private void RefreshData()
        {
            CurrentTutorialId = _tutorialBridge.CurrentTutorialId;
            var tutorialData = _tutorialBridge.GetTutorialById(CurrentTutorialId);

            // Both values fall back to "None" when the tutorial has no steps or the first step's
            // value is null; ExitParam also becomes "None" when it is not a string.
            string exitType = tutorialData.Steps.Count > 0 ? tutorialData.Steps[0].ExitType  ?? "None": "None";
            string exitParam = tutorialData.Steps.Count > 0 ? tutorialData.Steps[0].ExitParam as string ?? "None" : "None";
            tf_text.Text = string.Format("Current : {0} - {1} \n", tutorialData.Id, tutorialData.Description)
                         + string.Format("Number of steps : {0} \n", tutorialData.Steps.Count)
                         + string.Format("First step exit condition : {0} -> {1} \n\n\n\n\n", exitType.ToString(), exitParam.ToString())
                         + string.Format( "Next : {0}", tutorialData.NextId);

            // An empty or null NextId disables Next, so the last tutorial in a chain cannot be
            // skipped from here.
            btn_next.MouseEnabled = !string.IsNullOrEmpty(tutorialData.NextId);
        }
        #endregion
    }
}
