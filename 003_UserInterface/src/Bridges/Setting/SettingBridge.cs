/* 
 * BRIDGE FUNCTIONALITY:
 * Provides setting data.
 *
 * BRIDGE ARCHITECTURE NOTE:
 * Use Game.*, Engine.*, Tools.*, Path.*, etc. code here to decide what
 * text/values to show in the Unity UI. Then set Unity UI values directly via Root.Controls.X and
 * inside Unity UI code use UserInterface.*.cs and UI itself (eg sprites 
 * from textures autoloaded etc - note that textures that are not Unity ones need to 
 * be sent from the resource bridge even if you use UserInterface.Texture.FromResource(id))
 * Unity UI components within menus and controls should
 * however never call game logic or read text values from game logic or resources - instead set and read it from bridges.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Setting;
using UserInterface.Managers;
using Game;

using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UserInterface.Bridges.Setting
{
	//sample of structure for the Setting bridge
	
	public class SettingBridge : Bridge {
		private SocialComponent _socialComponent;
		private Game.GamePreferencesComponent _settingComponent;
		private SettingVO _settingVo;
		private Game.GameLegacyPerformanceProfileComponent _performanceProfile;
		/// <summary>
		/// Captured once at construction, so power saving stays offered for the whole session even
		/// after the user turns it off.
		/// </summary>
		bool _starterGameWithPowerSavingOn;
		//Constructor
		public SettingBridge (RootManager root) : base (root) {
			_settingComponent = Stage.World.GetGlobalComponent<GamePreferencesComponent>();
			_settingVo = new SettingVO ();

			_starterGameWithPowerSavingOn = _settingComponent.PowerSavingMode;
			_performanceProfile = GameApplication.Instance.GameDefinition.GetComponent<GameLegacyPerformanceProfileComponent>();
		}

		/// <summary>
		/// Conflict handlers are attached only when the social component resolves; Destroy detaches
		/// them under the same null check.
		/// </summary>
		public override async Task AsyncLoadDependencies(CancellationToken ct)
		{
		    _socialComponent = await Stage.World.Social.GetUserComponentAsync<SocialComponent>(ct);
		    if (_socialComponent != null)
		    {
		        _socialComponent.ConflictEvent += SocialNetworkConflictEventHandler;
		        _socialComponent.ConflicResolved += SocialNetworkConflictResolvedHandler;
		    }
		}

		//Destructuor
		public override void Destroy()
		{
            base.Destroy();
		    if (_socialComponent != null)
		    {
		        _socialComponent.ConflictEvent -= SocialNetworkConflictEventHandler;
		        _socialComponent.ConflicResolved -= SocialNetworkConflictResolvedHandler;
		    }

		    _socialComponent = null;
		    _settingComponent = null;
		    _performanceProfile = null;
		}
        private void SocialNetworkConflictEventHandler(object sender, SocialComponent.ConflictEventData e)
        {
            // Fid conflicts are completed automatically; any handler awaiting the completion
            // source continues without showing a menu.
            if (e.Infos.Type == SocialComponent.ConflictType.FidConflict)
            {
                //Nothing to do here, consider the conflict as resolved 
                e.CompletionSource.SetResult(SocialComponent.ConflictResolution.AutomaticResolution);
                return;
            }

            SnsConflict?.Invoke(this, e);
            // Other conflict types raise SnsConflict and open the account conflict menu, which
            // receives the event data and must complete it.
            Root.MenuStack.Push(typeof(AccountConflict), e);
        }

        private void SocialNetworkConflictResolvedHandler(object sender, SocialComponent.ConflictResolution e)
        {
            // Ends the throbber transaction opened for the social network connection, whatever the
            // resolution was.
            Root.GetControl<Throbber>().TransactionEnd("snsConnect");
        }

        public delegate void SettingsEventDelegate(object sender, object args);
        public event SettingsEventDelegate SnsConflict;
        
		/// <summary>
		/// Gets Current Setting in Game Preferences
		/// </summary>
		/// <returns>SettingVO</returns>
        public SettingVO GetSetting()
        {
			// Fills the shared cached VO, so callers all receive the same instance and see later
			// changes.
			_settingVo.IsPlayerCombatTextOn = _settingComponent.LeaderCombatText;
			_settingVo.IsAllyCombatTextOn = _settingComponent.AlliesCombatText;
			_settingVo.IsEnemyCombatTextOn = _settingComponent.EnemiesCombatText;
			_settingVo.IsPlayerBuffIconOn = _settingComponent.LeaderBuffIcon;
			_settingVo.IsAllyBuffIconOn = _settingComponent.AlliesBuffIcon;
			_settingVo.IsEnemyBuffIconOn = _settingComponent.EnemiesBuffIcon;
			_settingVo.MusicVolume = _settingComponent.MusicVolume;
			_settingVo.SFXVolume = _settingComponent.SFXVolume;
			_settingVo.IsPowerSavingOn = _settingComponent.PowerSavingMode;
			_settingVo.IsNotificationsOn = _settingComponent.EnableNotifications;
			return _settingVo;
		}
		
		/// <summary>
		/// Sets a specific setting in Game Preferences - NOT SAVED YET - SAVE THE SETTINGS WITH THE SAVE METHOD OF THIS BRIDGE
		/// </summary>
		/// <param name="name">name of the setting</param>
		/// <param name="value">object value and must be of type integer or bool</param>
		public void SetValue(string name, object value)
		{
			_settingComponent.SetUserPreference(name, value);
		}
		
		/// <summary>
		/// Use to save your settings to the user profile 
		/// </summary>
		public void Save(SettingVO vo)
		{
			// Saves from the cached VO filled by GetSetting and the Change methods, not from the
			// vo argument.
			_settingComponent.SetUserPreference("LeaderCombatText", _settingVo.IsPlayerCombatTextOn);
			_settingComponent.SetUserPreference("AlliesCombatText", _settingVo.IsAllyCombatTextOn);
			_settingComponent.SetUserPreference("EnemiesCombatText", _settingVo.IsEnemyCombatTextOn);
			_settingComponent.SetUserPreference("LeaderBuffIcon", _settingVo.IsPlayerBuffIconOn);
			_settingComponent.SetUserPreference("AlliesBuffIcon", _settingVo.IsAllyBuffIconOn);
			_settingComponent.SetUserPreference("EnemiesBuffIcon", _settingVo.IsEnemyBuffIconOn);
			_settingComponent.SetUserPreference("MusicVolume", _settingVo.MusicVolume);
			_settingComponent.SetUserPreference("SFXVolume", _settingVo.SFXVolume);
			_settingComponent.SetUserPreference("PowerSavingMode", _settingVo.IsPowerSavingOn);
			_settingComponent.SetUserPreference("EnableNotifications", _settingVo.IsNotificationsOn);
			
			// Pending preferences set via SetValue are persisted together here; Revert discards
			// them instead.
			_settingComponent.SaveUserPreferences();
		}

		public void Revert()
		{
			_settingComponent.RevertUserPreferences();
		}

		public void ChangePowerSavingMode(bool value)
		{
			_settingVo.IsPowerSavingOn = value;
			_settingComponent.SetUserPreference("PowerSavingMode", value);

			// Turning power saving on forces the Gen6 profile; turning it off removes the override
			// and restores the detected generation.
			if (value)
				_performanceProfile.SetCurrentGeneration(LegacyPerformanceProfileComponent.Generation.Gen6);
			else
				_performanceProfile.RemoveOverwriteGeneration();
		}

		public void ChangeNotificationOption(bool value)
		{
			_settingVo.IsNotificationsOn = value;
			_settingComponent.SetUserPreference("EnableNotifications", value);
		}

		/// <summary>
		/// Offered when it is on now, was on at start, or the device profile is newer than Gen6.
		/// </summary>
		public bool CheckIfYouCanHavePowerSavingMode()
		{
			if (_settingComponent.PowerSavingMode)
				return true;
			else if (_starterGameWithPowerSavingOn)
				return true;
			else if (_performanceProfile.CurrentGeneration > LegacyPerformanceProfileComponent.Generation.Gen6)
				return true;
			else
				return false;
		}

		/// <summary>
		/// async void: the callback is the only way results reach the caller; it receives Invalid
		/// when there is no social component or already logged in.
		/// </summary>
		public async void Login(Sns sns, Action<SnsResult> callback)
		{
			var result = SnsResult.Invalid;
			if (_socialComponent?.IsLoggedIn(sns) == false)
				result = await _socialComponent.Login(sns, Stage.World.CancellationToken);
			callback?.Invoke(result);
		}

		/// <summary>
		/// Logs out only when logged in; otherwise the callback gets Invalid.
		/// </summary>
		public async void Logout(Sns sns, Action<SnsResult> callback)
		{
			var result = SnsResult.Invalid;
			if (_socialComponent?.IsLoggedIn(sns) == true)
				result = await _socialComponent.Logout(sns, Stage.World.CancellationToken, false);
			callback?.Invoke(result);
		}

		public async void TriggerAutoLogin(Sns sns, Action<SnsResult> callback)
		{
			var result = _socialComponent != null ? await _socialComponent.TriggerAutoLogin(sns, Stage.World.CancellationToken) : SnsResult.Invalid;
			callback?.Invoke(result);
		}

		/// <summary>
		/// False when the social component has not loaded yet.
		/// </summary>
		public bool IsSocialNetworkLoggedIn(Sns sns)
		{
			return _socialComponent?.IsLoggedIn(sns) ?? false;
		}

		public void GetConflictingProfile(string conflictingFedId, Action<Game.GameSocialComponent.ProfileInfoResponse> callback)
		{
		    // Nothing is called back when the local social component is missing, so callers must
		    // not wait indefinitely.
		    var localSocial = Stage.World.Social.GetUserComponent<Game.GameSocialComponent>(Profile.FedId);
		    if (localSocial == null)
        {
          return;
        }
			localSocial.GetSocialProfileTask(Stage.World.CancellationToken, conflictingFedId, callback).FireAndForgetTask();
		}

		/// <summary>
		/// Builds a fresh VO with all combat text on and full volume; buff icons, power saving and
		/// notifications keep their default false.
		/// </summary>
		private void DebugBuildSetting()
		{
			//Create a setting for debug build
			_settingVo = new SettingVO ();
			_settingVo.IsPlayerCombatTextOn = true;
			_settingVo.IsAllyCombatTextOn = true;
			_settingVo.IsEnemyCombatTextOn = true;
			_settingVo.MusicVolume = 1f;
			_settingVo.SFXVolume = 1f;
		}

	}
}
