/*
 * Shows the background image for an activity journal entry and covers it with a translucent
 * blocker and a dot throbber while the image path is requested from the CRM component.
 * DownloadImage starts the request and stores the component and key. OnDownloadComplete either
 * sets the loader's path and removes the overlay, or schedules a delayed tween that calls
 * DownloadImage again one second later. Removing the item from the stage kills any pending tween
 * and stops further retries.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Components;
using UserInterface.Controls.Throbber;
using UserInterface.Utilities;
using Game;

namespace UserInterface.Menus.ActivityJournal
{
	internal class TodayEventBackgroundItem : Sprite
	{
		private GameCrmComponent _crmComponent;
		public GameCrmComponent.GameNewsFeedItem CRMEventItem { get; internal set; }
		private Tween _tween;
		/// <summary>
		/// Checked before scheduling a retry, so an item that has left the stage stops requesting.
		/// </summary>
		private bool _removedFromStage;

		public bool IsDownloadableImage;
		public bool IsDownloading;

		public string ImageKey;

		public ImageLoaderBase ImageLoader;
		public Sprite Blocker;
		public DotThrobber Throbber;

		public TodayEventBackgroundItem()
		{
			ImageLoader = new ImageLoaderBase()
			{
				Name = "mc_imageLoader",
				BasePath = "ui/textures/PackedTextures/ActivityJournal/",
			};

			AddChild(ImageLoader);

			//Deregister for events when this instance is removed from the stage.
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			RemovedFromStage -= RemovedFromStageHandler;
			_removedFromStage = true;

			if (_tween != null)
			{
				_tween.Kill(false);
				_tween = null;
			}
		}

		private void OnDownloadComplete(GameCrmComponent.NewsfeedRequestResponse response)
		{
			IsDownloading = false;
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				ImageLoader.ImagePath = response.Path;

				//Delete the blocker and throbber.
				if (Throbber?.Parent != null)
					Throbber.Parent.RemoveChild(Throbber);
				// Nulling lets a later DownloadImage call create a fresh overlay.
				Throbber = null;

				if (Blocker?.Parent != null)
					Blocker.Parent.RemoveChild(Blocker);
				Blocker = null;

				//Clean garbage
				_crmComponent = null;
				if (_tween != null)
				{
					_tween.Kill(false);
					_tween = null;
				}
				return;
			}

			//Retry after 1 second.
			if (!_removedFromStage)
				_tween = Tween.DelayedCall(1000, RetryDownloading, null, null);
		}

		private void RetryDownloading(object param)
		{
			DownloadImage(_crmComponent, ImageKey);
		}

		public void DownloadImage(GameCrmComponent crmComponent, string image)
		{
			_crmComponent = crmComponent;

			//The image may be downloadable. Create a blocker.
			IsDownloading = true;
			// Retries reuse the existing blocker and throbber instead of stacking new ones.
			if (Blocker == null)
			{
				Blocker = Draw.DrawRectangle(975f, 784f, 0x1C1F34, new Sprite {Alpha = 0.85f});
				Blocker.Name = "mc_blocker";
				AddChild(Blocker);
			}

			if (Throbber == null)
			{
				// The position 487.5, 392 is the centre of the 975 by 784 blocker (half of each
				// side).
				Throbber = new DotThrobber(3, 0xFFFFFF, 18, 18, 30, 15) {X = 487.5f, Y = 392f};
				Throbber.Name = "mc_blocker";
				AddChild(Throbber);
			}

			// The key is stored here so RetryDownloading can send it again.
			crmComponent.GetNewsFeedImagePath(ImageKey = image, OnDownloadComplete);

		}
	}
}
