/*
 * Plain reward data: an id, a QuestRewardType and an integer amount.
 */
using System;
namespace UserInterface.Bridges.Quest.VO
{
	public class QuestRewardVO : VariableObject
	{
		public string Id
		{
			get;
			set;
		}

		public QuestRewardType Type
		{
			get;
			set;
		}

		public int Amount
		{
			get;
			set;
		}
	}
}
