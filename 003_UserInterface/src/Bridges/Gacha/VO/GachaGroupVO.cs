/*
 * Groups gacha view objects under one group type; the attribute lets property editors expand it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace UserInterface.Bridges.Gacha.VO
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GachaGroupVO
	{
		public GachaGroupType Type;
		public List<GachaVO> GachaList = new List<GachaVO>();
	}
}
