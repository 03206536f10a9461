/*
 * Local gun slots; only the sidearm, zero, is defined.
 */
namespace DRARAVAN.AvatarLaserWars2
{
    public enum LocalGunSlot
    {
        Sidearm = 0,
    }
}
