/*
 * Social list categories: friends, pending or sent requests, and adding friends.
 */
namespace UserInterface.Bridges.Social
{
	public enum SocialCategory
	{
		Friend,
		RequestPending,
		RequestSent,
		AddFriend
	}
}
