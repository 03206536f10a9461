/*
 * Entry point: creates the game, runs its loop and disposes the game when Run returns.
 */
namespace DRARAVAN.AvatarLaserWars2
{
    public static class Program
    {
        static void Main()
        {
            using (AvatarLaserWars2Game game = new AvatarLaserWars2Game())
                game.Run();
        }
    }
}
