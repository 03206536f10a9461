// Replacement for the DRARAVAN engine's StringBuilder extensions (DRARAVAN.Text): number formatting without garbage.
using System.Text;

namespace DRARAVAN.Text
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder Concat(this StringBuilder builder, int value)
        {
            return builder.Concat(value, 1);
        }

        public static StringBuilder Concat(this StringBuilder builder, int value, int padAmount)
        {
            if (value < 0)
            {
                builder.Append('-');
                value = -value;
            }
            int start = builder.Length;
            do
            {
                builder.Insert(start, (char)('0' + value % 10));
                value /= 10;
            } while (value > 0);
            while (builder.Length - start < padAmount)
                builder.Insert(start, '0');
            return builder;
        }
    }
}
