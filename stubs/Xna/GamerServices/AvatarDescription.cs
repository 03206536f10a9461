// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.AvatarDescription, which MonoGame lacks.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        public byte[] Description { get; }

        // a gamer's description: the MD5 of the gamertag
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            // Finishes and runs the callback before returning, while XNA fetches the avatar from
            // the online service asynchronously.
            return CompletedResult.Run(callback, state, new AvatarDescription(MD5.HashData(Encoding.UTF8.GetBytes(gamer.Gamertag))));
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return (AvatarDescription)CompletedResult.End(result);
        }
    }
}
