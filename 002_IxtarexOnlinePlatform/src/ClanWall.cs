/*
 * Pairs a wall post with clan notification details: the notification type, the receiving member
 * and the triggering member, read from the JSON fields Type, Receiver and TriggeredBy.
 */
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    public class ClanWallPostExtraFields
	{
		[JsonProperty("Type")]
		public ClanNotifictionType Type { get; internal set; }
		[JsonProperty("Receiver")]
		public ClanMember Receiver { get; internal set; }
		[JsonProperty("TriggeredBy")]
		public ClanMember TriggeredBy { get; internal set; }
	}

	public class ClanWallPost
	{
		public Wall OriginalPost { get; internal set; }
		public ClanWallPostExtraFields ExtraFields { get; internal set; }
	}
}
