/*
 * Pairs an ad pointcut string with a GameAdsComponent ad state, both set through the constructor
 * and still writable afterward.
 */
using Game;

namespace UserInterface.Bridges.LiveOps
{
    public class AdsStateEventArgs
    {
        public string Pointcut { get; set; }
        public GameAdsComponent.AdState State { get; set; }
        
        public AdsStateEventArgs(string pointcut, GameAdsComponent.AdState state)
        {
            Pointcut = pointcut;
            State = state;
        }
    }
}
