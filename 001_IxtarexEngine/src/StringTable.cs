/*
 * Plain data holders: StringTable maps string ids to text under one table id, and UnitDuration
 * pairs an amount with a localization id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System.IO.Compression;
using Ixtarex.Collections;

namespace Ixtarex.Engine {
	public class StringTable {
		public string TableId { get; set; }
		public Dictionary<string, string> StringMap { get; set; } = new Dictionary<string, string>();
	}

	public class UnitDuration {
		public int Amount { get; set; }
		public LocId LocId { get; set; }
	}
}
