/*
 * Sets or reads single bits of a byte, counting positions from either the low end or the high end.
 */
namespace DaliGatewayConfiguration.Common;

public class ByteHelper
{
    public static byte SetBitValueByStartLow(byte data, int index, bool value)
    {
        if (index > 8 || index < 1) return data;

        // Index n maps to bit n-1 from the low end. Index 1 gives mask 1 and index 3 gives 2<<1 =
        // 4. An index outside 1 to 8 returns data unchanged.
        int result = index < 2 ? index : 2 << (index - 2);

        return value ? (byte)(data | result) : (byte)(data & ~result);
    }

    public static byte SetBitValueByStartHigh(byte data, int index, bool value)
    {
        if (index > 8 || index < 1) return data;

        return value ? (byte)(data | 1 << (8 - index)) : (byte)(data & ~(1 << (8 - index)));
    }

    public static bool GetBitValue(byte value, byte bit)
    {
        // Unlike the setters, bit here is zero-based from the low end.
        int i = (value >> bit) & 1;
        return i == 1;
    }
}
