// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.AvatarExpression, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public struct AvatarExpression
    {
        public AvatarMouth Mouth { get; set; }
        public AvatarEye LeftEye { get; set; }
        public AvatarEye RightEye { get; set; }
    }
}
