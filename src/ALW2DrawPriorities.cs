/*
 * Draw priority values; the shield bubble draws with PlayerShield, zero.
 */
namespace DRARAVAN.AvatarLaserWars2
{
    public enum ALW2DrawPriorities
    {
        PlayerShield = 0,
    }
}
