/*
 * Holds the current language for its World and, on a client, chooses it at creation from local
 * storage, the device language reported by the native side and the formatter's supported list. It
 * pushes each change to the native layer, the online profile and subscribers. Text, table, number
 * and date methods forward to World.LocalizationFormatter with a Culture built from the current
 * language; before a language is set, Culture uses the formatter's default. A native handle
 * created in the constructor backs the device-language and glue-language calls, and disposing
 * releases it. SetFastValue and bmr map member tokens to fields for indexed assignment.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using System.IO.Compression;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Component attached to a World that needs localization; it requires
	/// World.LocalizationFormatter to be set before creation.
	/// </summary>
	[Component("Game Definition/Localization", false)]
	public class LocalizationComponent : Component, IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Receives the previous and new culture; from is null when the event comes from
		/// SetLanguageRequest rather than SetLanguageAsync.
		/// </summary>
		public delegate void LanguageChangedHandler (Culture? from, Culture to);
		public event LanguageChangedHandler LanguageChanged;

		/// <summary>
		/// LanguageChangedAsyncTasks starts every subscriber and waits for all of them before
		/// LanguageChanged is raised.
		/// </summary>
		internal delegate Task LanguageChangedAsyncHandler (Culture newCulture);
		internal event LanguageChangedAsyncHandler LanguageChangedAsync;

		/// <summary>
		/// Stays null on a server and before OnCreate picks a client language.
		/// </summary>
		LanguageInfo language;

		public LanguageInfo Language {
			get {
				// On a created server component with nothing assigned, the formatter's default is
				// reported instead of null.
				if (World.IsServer == true && Created && language == null) {
					return World.LocalizationFormatter?.DefaultLanguage;
				}

				return language;
			}

			set
			{
				language = value;
			}
		}

		public Culture Culture {
			get {
				// Built anew on every read, so it always reflects the current language and the
				// application's country.
				return new Culture (Language ?? World.LocalizationFormatter.DefaultLanguage, GameApplication.Instance.Country);
			}
		}

		/// <summary>
		/// Set when the stored or device language is unsupported and nothing is forced; while true,
		/// the fallback is not saved and SetLanguageAsync accepts even the current language.
		/// </summary>
		public bool LanguagePromptNeeded { get; private set; }

		/// <summary>
		/// Chooses whether the overloads without arguments pass the shared empty dictionary or the
		/// shared empty array.
		/// </summary>
		public bool DefaultArgumentsPassingIsDictionary { get; set; } = true;
		
		/// <summary>
		/// Forwarded unchanged to every FormatString call on the formatter.
		/// </summary>
		public bool MustFormatArguments { get; set; } = true;

		public LocalizationComponent() 
		{
			// The handle must exist before OnCreate, which calls GetDeviceLanguageName and throws
			// ObjectDisposedException while the handle is zero.
			ConstructNative();
		}

		protected override void OnCreate ()
		{
			base.OnCreate ();

			if (World.LocalizationFormatter == null) {
				throw new Exception ("World.LocalizationFormatter cannot be null if you enabled World.Localization");
			}

			// Client setup continues only when IsServer is exactly false; otherwise Language stays
			// null and its getter supplies the default.
			if (World.IsServer != false)
			{
				return;
			}

			string defaultLanguage = GetDeviceLanguageName();

			// A saved language wins over the device language, which is also used when storage is
			// missing or the key is absent.
			string lang = World.LocalStorage?.Get ("language", defaultLanguage) ?? defaultLanguage;

			//Check has forced language setting
			string forcedLang = World.LocalStorage?.Get<string>("forcedLanguage", "");

			// Normalizes to a short code: "zh-Hans-CN" gives "zh", "zh-Hant" gives "zt", "en-US"
			// gives "en"; a value shorter than two characters is replaced by the literal below and
			// checked like any other.
			if (string.IsNullOrEmpty(lang) || lang.Length < 2) {
				lang = "!!";
			} else {
				if (lang.StartsWith("zh-Hans")) {
					lang = "zh";
				} else if (lang.StartsWith("zh-")) {
					lang = "zt";
				} else {
					lang = lang.Substring(0,2);
				}
			}
			
			// With a forced language stored, the normalized code is kept even if unsupported;
			// otherwise a single supported language overrides it, and an unsupported code falls
			// back to the default and raises the prompt flag.
			if (string.IsNullOrEmpty(forcedLang)) {
				if (World.LocalizationFormatter.SupportedLanguages.Count == 1) {
					lang = World.LocalizationFormatter.SupportedLanguages.First();
				} else if (!World.LocalizationFormatter.IsLanguageSupported(LanguageInfo.FindLanguage(lang, null))) {
					LanguagePromptNeeded = true;
					lang = World.LocalizationFormatter.DefaultLanguage.LanguageCode;
				}
			}

			// English is the last resort when the code matches no known language.
			Language = LanguageInfo.FindLanguage(lang, null) ?? LanguageInfo.English;

			// Only a confirmed language is persisted, so a pending prompt is raised again on each
			// start until SetLanguageAsync saves a choice.
			if (LanguagePromptNeeded == false) {
				World.LocalStorage?.Set("language", lang);
				World.LocalStorage?.Save();
			}

			if (World.Authentication != null) {
				// Each time a session opens, the server profile's language is compared with this
				// one.
				World.Authentication.OpenSessionSucceded += Authentication_OpenSessionSucceded;
			}

			// The native side receives the code later through the application context; see
			// SetGlueLanguageThreadSafe.
			SetGlueLanguageThreadSafe(Language.LanguageCode);
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			// Matches OnCreate, which subscribes only on clients with authentication.
			if (World.IsServer == false && World.Authentication != null) {
				World.Authentication.OpenSessionSucceded -= Authentication_OpenSessionSucceded;
			}
		}

		void Authentication_OpenSessionSucceded (AuthenticationComponent sender, OnlinePlatform.Session session)
		{
			// Ignores events for sessions other than the current one and ignores null sessions.
			if (World.Authentication?.Session == session) {
				if (session != null) {
					// Runs detached; this method does not wait for the profile check.
					MoreAsync.FireAndForgetTask(EnsureMatchingLanguage (CancellationToken, Language.LanguageCode, Culture.Country));
				}
			}
		}

		/// <summary>
		/// When RemoteCall says the call should be forwarded, the arguments are sent and this run
		/// ends. Otherwise a run with a caller context loads that session's standard profile and
		/// calls SetLanguageRequest only if the stored language differs; without a context it does
		/// nothing.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server, requireAck: true)]
		async Task EnsureMatchingLanguage(CancellationToken ct, string languageCode, string country, RemoteSource context = null) {
			RemoteCallContext remote = ComponentExtentions.RemoteCall(this, true, nameof(EnsureMatchingLanguage));
			if (remote.ShouldInvoke) {
				remote.Invoke (ct, languageCode, country);
				return;
			}

			if (context != null) {
				StandardProfile profile = await context.Session.GetService<StorageService> ().GetProfile ().GetStandardProfile (ct);

				if (profile.Language != languageCode) {
					await SetLanguageRequest (ct, languageCode, country, context);
				}
			}
		}

		/// <summary>
		/// Clears only the forced code, so the next OnCreate runs the support check again; the
		/// current language is unchanged.
		/// </summary>
		public void ClearForcedLanguage() {
			World.LocalStorage?.Set("forcedLanguage", "");
			World.LocalStorage?.Save();
		}

		/// <summary>
		/// The forced code makes later OnCreate runs skip the support check; the switch itself runs
		/// without being awaited.
		/// </summary>
		public void ForceSetLanguage(LanguageInfo lang) {
			World.LocalStorage?.Set("forcedLanguage", lang.LanguageCode);
			World.LocalStorage?.Save();

			MoreAsync.FireAndForgetTask(SetLanguageAsync(lang, CancellationToken));
		}
		
		/// <summary>
		/// Looks up the code and switches without waiting for the result.
		/// </summary>
		public void SetLanguage(string languageCode) {
			MoreAsync.FireAndForgetTask(SetLanguageAsync(LanguageInfo.FindLanguage(languageCode, null), CancellationToken));
		}
		
		public void SetLanguage(LanguageInfo lang) {
			MoreAsync.FireAndForgetTask(SetLanguageAsync(lang, CancellationToken));
		}

		/// <summary>
		/// The profile request runs first; only if not cancelled are Language, the prompt flag and
		/// the native language updated. Async handlers are awaited before LanguageChanged fires,
		/// then tables are cleaned and the code saved. Cancellation returns Failed with nothing
		/// local changed.
		/// </summary>
		public async Task<SetLanguageResult> SetLanguageAsync(LanguageInfo lang, CancellationToken ct) {
			// While a prompt is pending, choosing the current language still goes through, so the
			// flag is cleared and the choice saved.
			if (lang == Language && !LanguagePromptNeeded) {
				return SetLanguageResult.SameLanguage;
			}

			await SetLanguageRequest(ct, lang.LanguageCode, Culture.Country);

			if (ct.IsCancellationRequested == false) {
				// Captured before Language changes so handlers receive the old culture.
				Culture from = Culture;

				Language = lang;
				LanguagePromptNeeded = false;
				SetGlueLanguageThreadSafe(Language.LanguageCode);
				
				await LanguageChangedAsyncTasks(Culture);

				LanguageChanged?.Invoke(from, Culture);

				World.LocalizationFormatter.CleanTables(Language);

				World.LocalStorage?.Set("language", lang.LanguageCode);
				World.LocalStorage?.Save();
				return SetLanguageResult.Success;
			}

			return SetLanguageResult.Failed;
		}
		#region Server to client support

		/// <summary>
		/// SynchronizationContext.Post queues the native call on that context and returns at once,
		/// so the native language may lag this call.
		/// </summary>
		void SetGlueLanguageThreadSafe(string language) {
			GameApplication.Instance.Context.Post ((x) => {
				SetGlueLanguage_private (language);
			}, null);
		}

		/// <summary>
		/// Returns quietly when disconnected, when the code is blank or when no session is found.
		/// When RemoteRequest says to forward, it awaits the remote run and stops. Otherwise it
		/// writes the code, JSON-encoded through JValue, to the profile's language field, then
		/// raises the async and sync events with a null previous culture.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server, requireAck: true)]
		async Task SetLanguageRequest (CancellationToken ct, string languageCode, string country, RemoteSource context = null) {
			if (World.Synchronization.IsConnected == false) {
				return;
			}

			if (string.IsNullOrWhiteSpace (languageCode)) {
				return;
			}

			// A remote caller's session takes precedence over the local authentication session.
			Session session = context?.Session ??
				World.Authentication?.Session;

			if (session == null) {
				return;
			}

			RemoteRequestContext request = ComponentExtentions.RemoteRequest(this, nameof(SetLanguageRequest));
			if (request.ShouldInvoke) {
                await request.InvokeAsync(ct, languageCode, country);
                return;
			}

			StorageService storageService; ;
			try {
				storageService = session.GetService<StorageService>();
				if (storageService == null) {
					return;
				}

				await storageService.SetProfileField ("language", new JValue (languageCode).ToCompactString(), "storage storage_admin", Credential.Me, ct);
				// Cancellation after the write lands in the catch below, so the events are
				// skipped, as on any storage failure.
				ct.ThrowIfCancellationRequested ();

			} catch (Exception) {
				System.Diagnostics.Debug.WriteLine("SetLanguageRequest: storageService fail");
				return;
			}
			// First throws if the code is not in LanguageInfo.Languages.
			Culture newCulture = new Culture (
				LanguageInfo.Languages.First(x => x.LanguageCode == languageCode),
				country
			);

			await LanguageChangedAsyncTasks(newCulture);

			LanguageChanged?.Invoke(null, newCulture);
		}
		
		async Task LanguageChangedAsyncTasks (Culture newCulture)
		{
			if (LanguageChangedAsync != null) {
				// Every subscriber is started in list order before any is awaited, so they run
				// concurrently; a fault in one surfaces when WhenAll completes.
				var tasks = LanguageChangedAsync.GetInvocationList ().Select (x => ((LanguageChangedAsyncHandler)x) (newCulture)).ToArray ();
				await Task.WhenAll (tasks);
			}
		}
		#endregion
		#region Table

		/// <summary>
		/// Looks only at the current language; LoadTable can target another.
		/// </summary>
		public StringTable GetTable(string tableId) {
			return World.LocalizationFormatter.GetTable(Language, tableId);
		}

		/// <summary>
		/// A null lang means the current language.
		/// </summary>
		public StringTable LoadTable(string tableId, LanguageInfo lang = null) {
			lang = lang ?? Language;
			return World.LocalizationFormatter.LoadTable(lang, tableId);
		}

		public StringTable LoadTable(string tableId, JToken token, LanguageInfo lang = null) {
			lang = lang ?? Language;
			return World.LocalizationFormatter.LoadTable(lang, tableId, token);
		}
		
		public bool IsTableLoaded(string tableId) {
			return World.LocalizationFormatter.IsTableLoaded(Language, tableId);
		}

		#endregion

		#region Format string
		/// <summary>
		/// Static, so every instance and call passes these same two objects.
		/// </summary>
		static readonly Dictionary<string, object> emptyDict = new Dictionary<string, object>();
		static readonly string[] emptyArray = new string[0];
		
		/// <summary>
		/// LocParams is passed as null here.
		/// </summary>
		public string FormatString(LocId locId) 
		{
			if (DefaultArgumentsPassingIsDictionary) {
				return FormatString(locId, null, emptyDict);
			}
			else {
				// The string array converts to object[] by array covariance and is passed as the
				// params array itself, not wrapped as one element.
				return FormatString(locId, null, emptyArray);
			}
		}
		
		public string FormatString(LocId locId, LocParams locParams)
		{
			if (DefaultArgumentsPassingIsDictionary) 
			{
				return FormatString(locId, locParams, emptyDict);
			}
			else {
				return FormatString(locId, locParams, emptyArray);
			}
		}

		/// <summary>
		/// Unlike the overloads that take LocParams, these always use LocParams.Default.
		/// </summary>
		public string FormatString(LocId locId, Dictionary<string, object> formatParamsDictionary) 
		{
			return World.LocalizationFormatter.FormatString (Culture, locId, LocParams.Default, MustFormatArguments, formatParamsDictionary);
		}

		#region FormatStringEx (Before: FormatString)

		public string FormatString (LocId locId, params object[] formatParams) {
			return World.LocalizationFormatter.FormatString (Culture, locId, LocParams.Default, MustFormatArguments, formatParams);
		}

		public string FormatString(LocId locId, LocParams locParams, Dictionary<string, object> formatParamsDictionary) {
			return World.LocalizationFormatter.FormatString(Culture, locId, locParams, MustFormatArguments, formatParamsDictionary);
		}

		public string FormatString (LocId locId, LocParams locParams, params object[] formatParams) {
			return World.LocalizationFormatter.FormatString (Culture, locId, locParams, MustFormatArguments, formatParams);
		}

		public string FormatStringWithParamsPredicate(LocId locId, LocParams locParams, Func<LocalizationComponent, bool> predicate) {
			return FormatStringWithParamsPredicate (locId, locParams, predicate, emptyArray);
		}
		
		public string FormatStringWithParamsPredicate(LocId locId, LocParams locParams, Func<LocalizationComponent, bool> predicate, params object[] formatParams) {

			// The predicate receives this component and decides whether the given LocParams or
			// LocParams.Default is used.
			LocParams location = predicate(this) ? locParams : LocParams.Default;

			return World.LocalizationFormatter.FormatString(Culture, locId, location, MustFormatArguments, formatParams); ;
		}

		#endregion
		#endregion
		#region Extra functions
		/// <summary>
		/// Uses the current Language; ApplyFontFromLanguage takes an explicit one.
		/// </summary>
		public string ApplyFontFromMyLanguage(string str) {
			return World.LocalizationFormatter.ApplyFontFromLanguage (str, Language);
		}

		public string ApplyFontFromLanguage(string str, LanguageInfo info) {
			return World.LocalizationFormatter.ApplyFontFromLanguage (str, info);
		}

		public string ApplyFontAsLengthEncode (string str) {
			return World.LocalizationFormatter.ApplyFontAsLengthEncode (str, Language, null);
		}

		/// <summary>
		/// The trailing null arguments here and below are forwarded unchanged.
		/// </summary>
		public string ApplyIdealFont (string str) {
			return World.LocalizationFormatter.ApplyIdealFont (str, null);
		}

		public string ApplyVirtualFont(string str, string virutalFont) {
			return World.LocalizationFormatter.ApplyVirtualFont(str, virutalFont, null);
		}

		public string ApplyFontSize (string str, int size) {
			return World.LocalizationFormatter.ApplyFontSize (str, size);
		}

		public string ApplyFontDirection (string str, LocDirection direction) {
			return World.LocalizationFormatter.ApplyFontDirection (str, direction);
		}

		public string ApplyFontAlignment (string str, LocAlignment alignment) {
			return World.LocalizationFormatter.ApplyFontAlignment (str, alignment);
		}
		#endregion

		#region Number format
		/// <summary>
		/// Each formatter below uses the current Culture, so results follow the last language
		/// change.
		/// </summary>
		public string FormatNumber(object obj) {
			return World.LocalizationFormatter.FormatNumber (Culture, obj);
		}
		public string FormatNumber (string str) {
			return World.LocalizationFormatter.FormatNumber (Culture, str);
		}

		public string FormatNumber (long i) {
			return World.LocalizationFormatter.FormatNumber (Culture, i);
		}

		public string FormatNumber (double f) {
			return World.LocalizationFormatter.FormatNumber (Culture, f);
		}

		public string FormatMoney (object obj) {
			return World.LocalizationFormatter.FormatMoney (Culture, obj);
		}

		public string FormatDate (DateTime date, string format = null) {
			return World.LocalizationFormatter.FormatDate (Culture, date, format);
		}

		public string FormatDate (DateTimeOffset date, string format = null) {
			return World.LocalizationFormatter.FormatDate (Culture, date, format);
		}

		/// <summary>
		/// At most two units by default; the limit is passed through.
		/// </summary>
		public string FormatDuration (Time dur, int maxNumberOfUnits = 2) {
			return World.LocalizationFormatter.FormatDuration (Culture, dur, maxNumberOfUnits);
		}

		public string FormatDuration (TimeSpan dur, int maxNumberOfUnits = 2) {
			return World.LocalizationFormatter.FormatDuration(Culture, dur, maxNumberOfUnits);
		}

		#endregion

		#region Passenger name
		/// <summary>
		/// A given preferred language takes precedence over the current one.
		/// </summary>
		public string FormatName (string name, LanguageInfo preferredLang = null) {
			return World.LocalizationFormatter.FormatName(preferredLang ?? Language, name);
		}

		#endregion

		/// <summary>
		/// Queries by the language held in Culture, which uses the default when Language is null.
		/// </summary>
		public int CountIdsThatContainsFilter(string tableId, string filter) {
			return World.LocalizationFormatter.CountIdsThatContainsFilter(Culture.Language, tableId, filter);
		}

		#region Unmanaged resources

		/// <summary>
		/// Zero before construction and after the handle is closed; the native-calling methods
		/// check it first.
		/// </summary>
		[Templates.TemplateIgnore(true)]
		IntPtr INativeReference.Self { get { return self; } }

		[DllImport("nativeengine", EntryPoint = "LocalizationComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
		static extern void LocalizationComponent_Destruct(IntPtr self);

		[Templates.TemplateIgnore(true)]
		IntPtr self = IntPtr.Zero;

		/// <summary>
		/// When false, the handle is owned elsewhere and CloseHandle never destructs it.
		/// </summary>
		bool autoDestroy = true;

		/// <summary>
		/// Raised only by an explicit Dispose, before the handle closes.
		/// </summary>
		protected event Action Disposing;

		/// <summary>
		/// Makes Dispose2 act only once.
		/// </summary>
		bool disposed = false;

		/// <summary>
		/// With autoDestroy false the finalizer is suppressed at once, since this object never
		/// releases that handle.
		/// </summary>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) 
		{
			self = _self;
			this.autoDestroy = autoDestroy;
			if (autoDestroy == false)
			{
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Zeroing self after destruction prevents a second destruct and makes later native calls
		/// throw ObjectDisposedException.
		/// </summary>
		private void CloseHandle() 
		{
			// if autoDestroy is false we don't close the handle
			if (self != IntPtr.Zero && autoDestroy) 
			{
				LocalizationComponent_Destruct(self);
				self = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Finalization is suppressed after disposal, since the handle is already closed.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Tell GM that the object is no longer needed/in use.
		/// This allows GM to release memory used by this object
		/// </summary>
		public void Dispose()
		{
			( (IDisposable) this).Dispose();
		}

		/// <summary>
		/// Later calls do nothing. Disposing handlers run only when disposing is true; the handle
		/// is closed either way. An override that skips the base call leaves the handle open.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Copied to a local so the handler list cannot change between the null check
					// and the call.
					var d = Disposing;
					if (d != null) 
					{
						d();
					}
				}

				CloseHandle();

				disposed = true;
			}
		}

		~LocalizationComponent()
		{
			// Never called if Dispose() or using() { } was used
		}
		#endregion

		#region P/Invoke mirrors
		/// <summary>
		/// Runs from the base constructor, so an override runs before the subclass constructor body
		/// and can supply another handle or pass autoDestroy false.
		/// </summary>
		protected virtual void ConstructNative() {
			InitSelf(LocalizationComponent_Construct(), true);
		}
		
		[DllImport("nativeengine", EntryPoint = "LocalizationComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr LocalizationComponent_Construct();

		/// <summary>
		/// The native result is read as an ANSI string; a zero pointer yields null, which OnCreate
		/// replaces by the stored or literal code.
		/// </summary>
		public string GetDeviceLanguageName()
		{
			System.IntPtr _self_ = ((INativeReference)this).Self;
			if (_self_ == System.IntPtr.Zero)
			{
				throw new System.ObjectDisposedException("LocalizationComponent", "Failed to call LocalizationComponent_GetDeviceLanguageName. LocalizationComponent is disposed.");
			}
			return Marshal.PtrToStringAnsi(LocalizationComponent_GetDeviceLanguageName(_self_));
		}
		
		[DllImport("nativeengine", EntryPoint = "LocalizationComponent_GetDeviceLanguageName", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr LocalizationComponent_GetDeviceLanguageName(IntPtr self);
		
		
		/// <summary>
		/// Must run on the application context's thread; SetGlueLanguageThreadSafe posts it there.
		/// </summary>
		protected void SetGlueLanguage_private(string language)
		{
			System.IntPtr _self_ = ((INativeReference)this).Self;
			if (_self_ == System.IntPtr.Zero)
			{
				throw new System.ObjectDisposedException("LocalizationComponent", "Failed to call LocalizationComponent_SetGlueLanguage_private. LocalizationComponent is disposed.");
			}
			LocalizationComponent_SetGlueLanguage_private(_self_, language);
		}
		
		[DllImport("nativeengine", EntryPoint = "LocalizationComponent_SetGlueLanguage_private", CallingConvention = CallingConvention.Cdecl)]
		static extern void LocalizationComponent_SetGlueLanguage_private(IntPtr self, string language);

		#endregion

	    #region Non-generated
#pragma warning disable 108,617,47
        #region Ixtarex.Aspects.IFastAccess
#pragma warning disable 108,617
        /// <summary>
        /// Built once by bmr with tokens 1 to 13 for this class's members.
        /// </summary>
        static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		
        /// <summary>
        /// A nonzero level belongs to a base class and goes to the base method with level minus
        /// one. At level zero, tokens 9 and 13 (Culture and Self, which have no setter) are
        /// accepted and ignored; token 3 writes the field, token 8 goes through the Language
        /// setter. A value of the wrong type throws InvalidCastException; unknown tokens throw
        /// FastAccessException.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            
            switch (token)
            {
                case 9:
                break;
                
                case 13:
                break;
                
                case 1:
                LanguageChanged = (LocalizationComponent.LanguageChangedHandler)value;
                break;
                
                case 2:
                LanguageChangedAsync = (LocalizationComponent.LanguageChangedAsyncHandler)value;
                break;
                
                case 3:
                language = (Ixtarex.Engine.LanguageInfo)value;
                break;
                
                case 4:
                self = (System.IntPtr)value;
                break;
                
                case 5:
                Disposing = (System.Action)value;
                break;
                
                case 6:
                autoDestroy = (bool)value;
                break;
                
                case 7:
                disposed = (bool)value;
                break;
                
                case 8:
                this.Language = (Ixtarex.Engine.LanguageInfo)value;
                break;
                
                case 10:
                this.LanguagePromptNeeded = (bool)value;
                break;
                
                case 11:
                this.DefaultArgumentsPassingIsDictionary = (bool)value;
                break;
                
                case 12:
                this.MustFormatArguments = (bool)value;
                break;
                
                default:
                    throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
#pragma warning restore 108,617
#pragma warning restore 108,617,47
        #endregion
        #region __GeneratedFastAccessMapBuilder

#pragma warning disable 108,617,47
/// <summary>
/// Synchronized on the type, so concurrent first calls build the map once. A key found here yields
/// its token with level in bits 24 and up: Language at level 1 gives 8 | (1 &lt;&lt; 24) =
/// 16777224. Other keys go to Component.cgc with level + 1.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
protected static int bmr (Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(13);
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "LanguageChanged")] = 1;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "LanguageChangedAsync")] = 2;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "language")] = 3;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "self")] = 4;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "Disposing")] = 5;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "autoDestroy")] = 6;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "disposed")] = 7;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "Language")] = 8;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "Culture")] = 9;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "LanguagePromptNeeded")] = 10;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "DefaultArgumentsPassingIsDictionary")] = 11;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "MustFormatArguments")] = 12;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalizationComponent", "Ixtarex.Engine.INativeReference.Self")] = 13;
            }
            
            int accessMap;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out accessMap))
            {
                accessMap = Component.cgc(fastTokenKey, level + 1);
            }
            else
            {
                accessMap = accessMap | (level << 24);
            }
            
            return accessMap;
        }
#pragma warning restore 108,617,47
        #endregion
#pragma warning restore 108,617,47
        #endregion
	}
}
