/*
 * MOBA menu tabs: lobby, rankings and rewards.
 */
namespace UserInterface.Menus.MOBA
{
    public enum MobaTab
    {
        Lobby,
        Rankings,
        Rewards
    }
}
