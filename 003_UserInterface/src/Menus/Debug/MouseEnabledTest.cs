/*
 * Debug menu that fills the master area with a video player and loops it through three fixed
 * playlists of three, four and five clips. Init wires the playback handler and starts the first
 * pick. After that, each COMPLETED event advances to the next clip. When a playlist runs out, the
 * one before it in Playlists is chosen, wrapping from the first list to the last.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Menus.Debug
{
	public class MouseEnabledTest : MenuBase
	{
		#region Fields

		/// <summary>
		/// Starts at 0, so the first PickPlaylist call wraps to the last list. The order after that
		/// is 2, 1, 0, 2 and so on.
		/// </summary>
		private int CurrentPlayList;
		private int CurrentIndex;

		private List<string> Tier3 = new List<string> { "Menus/video/gacha/Start.webm", "Menus/video/gacha/Stage_01_3.webm", "Menus/video/gacha/End.webm" };
		private List<string> Tier4 = new List<string> { "Menus/video/gacha/Start.webm", "Menus/video/gacha/Stage_01_3.webm", "Menus/video/gacha/Stage_02.webm", "Menus/video/gacha/End.webm" };
		private List<string> Tier5 = new List<string> { "Menus/video/gacha/Start.webm", "Menus/video/gacha/Stage_01_3.webm", "Menus/video/gacha/Stage_02.webm", "Menus/video/gacha/Stage_03.webm", "Menus/video/gacha/End.webm" };

		private List<List<string>> Playlists;

		private Video mc_video;

		#endregion

		#region Constructors

		public MouseEnabledTest()
		{
			Name = "menu_mouseEnabledTest";
			HitRect = new Rectangle(-1000, -1000, 10, 10);
		}

		#endregion

		#region Protected Methods

		protected override void Init()
		{
			base.Init();
			mc_video = new Video((int)Global.Master.Width, (int)Global.Master.Height);
			mc_video.Name = "mc_video";
			mc_video.PlaybackChanged += VideoPlaybackHandler;
			AddChild(mc_video);

			Playlists = new List<List<string>> { Tier3, Tier4, Tier5 };
			PickPlaylist();
		}

		protected override void Destroy()
		{
			base.Destroy();
			// Removes the handler added in Init so later playback events no longer advance the
			// playlist.
			mc_video.PlaybackChanged -= VideoPlaybackHandler;
		}

		#endregion

		#region Private Methods

		private void PickPlaylist()
		{
			CurrentPlayList--;
			if (CurrentPlayList < 0)
			{
				CurrentPlayList = Playlists.Count - 1;
			}
			// Set to -1 so that the increment in PlayNext lands on index 0.
			CurrentIndex = -1;
			PlayNext();
		}

		private void PlayNext()
		{
			CurrentIndex++;
			// Past the end, control returns to PickPlaylist, which calls PlayNext again. Every
			// list here is non-empty, so this recursion stops after one switch.
			if (CurrentIndex >= Playlists[CurrentPlayList].Count)
			{
				PickPlaylist();
				return;
			}
			mc_video.File = Playlists[CurrentPlayList][CurrentIndex];
			// Puts the newly assigned file back at position 0.
			mc_video.Seek(0);
		}

		private void VideoPlaybackHandler(object sender, VideoPlaybackEventArgs videoEvent)
		{
			if (videoEvent.Code == VideoPlaybackEventArgs.StatusCode.COMPLETED)
			{
				PlayNext();
			}
		}
		#endregion
	}
}
