// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSessionProperties, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSessionProperties
    {
        readonly int?[] _values = new int?[8];

        public int? this[int index] { get { return _values[index]; } set { _values[index] = value; } }

        internal bool Matches(NetworkSessionProperties session)
        {
            for (int i = 0; i < _values.Length; i++)
                if (_values[i] != null && _values[i] != session[i])
                    return false;
            return true;
        }
    }
}
