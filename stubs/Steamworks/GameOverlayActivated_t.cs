// Stand-in for Steamworks.NET's GameOverlayActivated_t (Steamworks): the overlay opened (m_bActive 1) or closed (0).
namespace Steamworks
{
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }
}
