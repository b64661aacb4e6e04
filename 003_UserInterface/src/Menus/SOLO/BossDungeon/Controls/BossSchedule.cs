/*
 * Builds a fixed boss raid schedule panel: a background, a localized title, a separator and five
 * rows that each pair an element name with a weekday string key and a color chosen by row index.
 * Every visual is parented to one holder sprite, so AnimateIn can move the whole panel with a
 * single tween. The layout is complete after construction, and the panel has no state that changes
 * later.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.BossDungeon.Controls
{
	internal class BossSchedule : Sprite
	{
		public BossSchedule()
		{
			this._holder = new Sprite();
			this._holder.Name = "holder";
			base.AddChild(this._holder);
			this._background = new BitmapBase(menuWorldMap.boss_bg_events);
			this._background.Name = "background";
			this._holder.AddChild(this._background);
			this._title = new TextBase();
			this._title.Name = "title";
			this._title.X = 39f;
			this._title.Y = 50f;
			this._title.Width = this._background.Width - 39f;
			this._title.FontName = "BebasNeue";
			this._title.FontSize = 50;
			this._title.TextColor = 15396086u;
			this._title.UseDefaultShadow = false;
			this._title.IsUpperCase = true;
			this._title.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
			this._title.StringID = "menu.bossraids_schedule";
			this._holder.AddChild(this._title);
			this._separator = new BitmapBase(menuWorldMap.boss_event_separator);
			this._separator.Name = "separator";
			this._separator.X = 68f;
			this._separator.Y = 85f;
			this._holder.AddChild(this._separator);
			this._elementList = new List<string>();
			this._elementList.Add("light");
			this._elementList.Add("dark");
			this._elementList.Add("fire");
			this._elementList.Add("water");
			this._elementList.Add("nature");
			this._dayList = new List<string>();
			this._dayList.Add("menu.common_day_sunday");
			this._dayList.Add("menu.common_day_monday");
			this._dayList.Add("menu.common_day_tuesday");
			this._dayList.Add("menu.common_day_wednesday");
			this._dayList.Add("menu.common_day_thursday");
			// The count of 5 must not exceed either list. Row i takes element i and day i, and is
			// placed at Y = 121 + 185·i (row 0 at 121, row 4 at 861).
			for (int i = 0; i < 5; i++)
			{
				BossScheduleItem bossScheduleItem = new BossScheduleItem(this._elementList[i], this._dayList[i], TextColors.GetColorByDungeonIndex(i));
				bossScheduleItem.Name = "item" + i;
				bossScheduleItem.X = 50f;
				bossScheduleItem.Y = (float)(121 + 185 * i);
				this._holder.AddChild(bossScheduleItem);
			}
		}

		/// <summary>
		/// Tweens only the holder. After a 350 ms delay it moves over 250 ms to an X equal to minus
		/// the background width, which shifts the panel left by exactly its own width.
		/// </summary>
		public void AnimateIn()
		{
			TweenMax.To(this._holder, 250, new
			{
				Delay = 350,
				X = - this._background.Width
			});
		}

		private BitmapBase _background;

		private List<string> _dayList;

		private List<string> _elementList;

		private Sprite _holder;

		private BitmapBase _separator;

		private TextBase _title;
	}
}
