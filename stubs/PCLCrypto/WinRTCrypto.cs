// Stands in for the PCLCrypto library (WinRT-style crypto API), which no package feed here serves.
// Only what PaymentRepository.GenerateHmac calls: an HMAC-SHA256 key and Sign, handed on to
// System.Security.Cryptography.
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum MacAlgorithm
    {
        HmacSha256
    }

    public static class WinRTCrypto
    {
        public static MacAlgorithmProviderFactory MacAlgorithmProvider { get; } = new();

        public static CryptographicEngine CryptographicEngine { get; } = new();
    }

    public class MacAlgorithmProviderFactory
    {
        public MacAlgorithmProvider OpenAlgorithm(MacAlgorithm algorithm) => new();
    }

    /// <summary>
    /// HMAC-SHA256, the only algorithm of MacAlgorithm.
    /// </summary>
    public class MacAlgorithmProvider
    {
        public CryptographicKey CreateKey(byte[] keyMaterial) => new(keyMaterial);
    }

    public class CryptographicKey
    {
        internal CryptographicKey(byte[] keyMaterial)
        {
            KeyMaterial = keyMaterial;
        }

        internal byte[] KeyMaterial { get; }
    }

    public class CryptographicEngine
    {
        public byte[] Sign(CryptographicKey key, byte[] data) => HMACSHA256.HashData(key.KeyMaterial, data);
    }
}
