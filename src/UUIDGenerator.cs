using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;


public static class UUIDGenerator {
    private static FastRandom random;
    public static readonly Guid DnsNamespace;
    public static readonly Guid UrlNamespace;
    public static readonly Guid IsoOidNamespace;
    static UUIDGenerator() {
        DnsNamespace = new Guid("6ba7b810-9dad-11d1-80b4-00c04fd430c8");
        UrlNamespace = new Guid("6ba7b811-9dad-11d1-80b4-00c04fd430c8");
        IsoOidNamespace = new Guid("6ba7b812-9dad-11d1-80b4-00c04fd430c8");
        random = new FastRandom(UUIDGenerator.GenerateUniqueString().GetHashCode());
    }

    private static string HexStr(byte[] p){
        char[] c = new char[p.Length*2];
        byte b;
        for (int y = 0, x = 0; x < p.Length; ++x, ++y) {
            b = ((byte)(p[x] >> 4));
            c[y] = (char)(b > 9 ? b + 0x37 : b + 0x30);
            b = ((byte)(p[x] & 0xF));
            c[++y] = (char)(b > 9 ? b + 0x37 : b + 0x30);
        }
        return new string(c);
    }

    public static void Seed(int seed) {
        random.Reinitialise(seed);
    }

    public static string GenerateUniqueString() {
        StringBuilder sb = new StringBuilder();
        sb.Append(SystemInfo.deviceUniqueIdentifier);
        sb.Append(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).Ticks);
        sb.Append(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
        return sb.ToString();
    }

    public static string Randomize() {
        byte[] b = null;
        string sGUID = null;
        b = new byte[16];
        UUIDGenerator.random.NextBytes(b);
        // Version 4 (random) and RFC 4122 variant bits
        b[6] = (byte)(0x40 | (b[6] & 0x0F));
        b[8] = (byte)(0x80 | (b[8] & 0x3F));

        sGUID = UUIDGenerator.HexStr(b);
        sGUID = sGUID.Substring(0, 8) + "-" + sGUID.Substring(8, 4) + "-" + sGUID.Substring(12, 4) + "-" + sGUID.Substring(16, 4) + "-" + sGUID.Substring(20, 12);
        
        return sGUID;
    }

    public static string Generate() {
        return UUIDGenerator.Generate(UUIDGenerator.IsoOidNamespace, UUIDGenerator.GenerateUniqueString()).ToString();
    }

    public static Guid Generate(Guid namespaceId, string name) {
        return UUIDGenerator.Generate(namespaceId, name, version: 5);
    }

    public static Guid Generate(Guid namespaceId, string name, int version) {
        if (name == null) throw new ArgumentNullException("name");
        if (version != 3 && version != 5) throw new ArgumentOutOfRangeException("version", "version must be either 3 or 5.");

       	byte[] nameBytes = Encoding.UTF8.GetBytes(name);
        // convert the namespace UUID to network order (step 3)
        byte[] namespaceBytes = namespaceId.ToByteArray();
        SwapByteOrder(namespaceBytes);
        // comput the hash of the namespace ID concatenated with the name (step 4)
        byte[] data = null;
        using (HashAlgorithm algorithm = version == 3 ? (HashAlgorithm)MD5.Create() : SHA1.Create()) {
            algorithm.TransformBlock(namespaceBytes, 0, namespaceBytes.Length, null, 0);
            algorithm.TransformFinalBlock(nameBytes, 0, nameBytes.Length);
            data = algorithm.Hash;
        }

        // most bytes from the hash are copied straight to the bytes of the new GUID (steps 5-7, 9, 11-12)
        byte[] newGuid = new byte[16];
        Array.Copy(data, 0, newGuid, 0, 16);
        // set the four most significant bits (bits 12 through 15) of the time_hi_and_version field to the appropriate 4-bit version number from Section 4.1.3 (step 8)
        newGuid[6] = (byte)((newGuid[6] & 0x0F) | (version << 4));
        // set the two most significant bits (bits 6 and 7) of the clock_seq_hi_and_reserved to zero and one, respectively (step 10)
        newGuid[8] = (byte)((newGuid[8] & 0x3F) | 0x80);
        // convert the resulting UUID to local byte order (step 13)
        SwapByteOrder(newGuid);
        return new Guid(newGuid);
    }

    /// <summary>
    /// The namespace ID passed into version 3 or version 5 name-based Guid Generation is always in network byte order. This means in DOTNET on a little-endian system, the bytes winf up in reverse order, so we 
    /// convert them to network byte order ourselves before computing the hash, and coverting the output back to DOTNET byte order at the end.
    /// </summary>
    /// <param name="guid"></param>
    internal static void SwapByteOrder(byte[] guid) {
        UUIDGenerator.SwapBytes(guid, 0, 3);
        UUIDGenerator.SwapBytes(guid, 1, 2);
        UUIDGenerator.SwapBytes(guid, 4, 5);
        UUIDGenerator.SwapBytes(guid, 6, 7);
    }

    private static void SwapBytes(byte[] guid, int left, int right) {
        byte temp = guid[left];
        guid[left] = guid[right];
        guid[right] = temp;
    }
}
