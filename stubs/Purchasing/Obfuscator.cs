// Stand-in for Unity IAP's receipt-validation Obfuscator. The project's owner bars decoding data that the
// code hides and writing a working decoder, so DeObfuscate returns the bytes as given, undecoded: the
// Tangle classes compile and run, but their data stays hidden.
namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key) => data;
    }
}
