/*
 * Match types, with fixed integer values: free-for-all and team deathmatch.
 */
namespace DRARAVAN.AvatarLaserWars2
{
    public enum GameMode
    {
        FreeForAll = 0,
        TeamDeathmatch = 1,
    }
}
