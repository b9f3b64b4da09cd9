// Stands in for the widely copied C# port of the MT19937 Mersenne Twister (the genrand_* names of
// the reference C code). The generator itself is MathNet.Numerics' MT19937; this only maps the
// port's calls onto it.
using MathNetTwister = MathNet.Numerics.Random.MersenneTwister;

public class MersenneTwister
{
    private const double TWO_POW_32 = 4294967296.0;

    private readonly MathNetTwister _generator;

    /// <summary>
    /// Seeds like init_genrand: only the low 32 bits of the seed are used.
    /// </summary>
    public MersenneTwister(ulong seed)
    {
        _generator = new MathNetTwister(unchecked((int)(uint)seed), false);
    }

    /// <summary>
    /// The next raw 32-bit output. MathNet's sample is that output times 2^-32, which a double
    /// holds exactly, so multiplying back gives the integer itself.
    /// </summary>
    private uint genrand_int32()
    {
        return (uint)(_generator.NextDouble() * TWO_POW_32);
    }

    /// <summary>
    /// A whole number in [0, n).
    /// </summary>
    public int genrand_N(int n)
    {
        return (int)(genrand_int32() * (n / TWO_POW_32));
    }

    /// <summary>
    /// A number in [0, 1], both ends included.
    /// </summary>
    public double genrand_real1()
    {
        return genrand_int32() * (1.0 / 4294967295.0);
    }
}
