// Stand-in for FastRandom (the small xorshift random-number generator pasted into Unity projects): a seedable xorshift128 generator.
using System;

public class FastRandom
{
    private uint x, y, z, w;

    public FastRandom() : this(Environment.TickCount)
    {
    }

    public FastRandom(int seed)
    {
        Reinitialise(seed);
    }

    /// <summary>Restarts the sequence: the same seed always gives the same numbers.</summary>
    public void Reinitialise(int seed)
    {
        x = (uint)seed;
        y = 842502087;
        z = 3579807591;
        w = 273326509;
    }

    private uint NextUInt()
    {
        uint t = x ^ (x << 11);
        x = y;
        y = z;
        z = w;
        w = w ^ (w >> 19) ^ t ^ (t >> 8);
        return w;
    }

    /// <summary>Fills the buffer with random bytes.</summary>
    public void NextBytes(byte[] buffer)
    {
        int i = 0;
        while (i < buffer.Length)
        {
            uint value = NextUInt();
            for (int b = 0; b < 4 && i < buffer.Length; b++, i++)
            {
                buffer[i] = (byte)value;
                value >>= 8;
            }
        }
    }
}
