/*
 * Builds a sent-request entry keyed by the request id rather than FedId; a null record leaves
 * every field default.
 */
using Game;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendSentRequestVO : SocialItemVO
    {
        public FriendSentRequestVO()
        {
            
        }
        public FriendSentRequestVO(SocialDataObject request) : base(request)
        {
            if (request != null)
            {
                Id = request.RequestId;
            }
        }
    }
}
