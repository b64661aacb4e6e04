/*
 * Wraps a social record as a friend-add entry, keyed by the record's FedId after the base fields
 * are copied.
 */
using Game;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendAddVO : SocialItemVO
    {
        public FriendAddVO()
        {
            
        }
        public FriendAddVO(SocialDataObject request) : base(request)
        {
            if (request != null)
            {
                Id = request.FedId;
            }
        }
    }
}
