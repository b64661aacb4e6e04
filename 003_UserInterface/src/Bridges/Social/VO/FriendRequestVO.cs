/*
 * Builds a friend-request entry whose Id is the request id, while FedID separately keeps the
 * record's FedId.
 */
using Game;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendRequestVO : SocialItemVO
    {
        public FriendRequestVO()
        {
            
        }
        public FriendRequestVO(SocialDataObject request) : base(request)
        {
            if (request != null)
            {
                Id = request.RequestId;
                FedID = request.FedId;
            }
        }     
    }
}
