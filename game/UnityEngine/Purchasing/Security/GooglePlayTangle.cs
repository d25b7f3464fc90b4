namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        public GooglePlayTangle()
        {
        }
        
        public static byte[] Data() {
            return Obfuscator.DeObfuscate(data, order, key);
        }
        /// <summary>
        /// The Base64 text is decoded once, when the type is first initialized.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("RDB/KwAZsz2dM2h7UDBwpY+VU/RDUKExVREApLPcTDvyU+2NlWoWCE3OwM//Tc7FzU3Ozs9rpisKjVHa1jacNoWTGaGqwdYi/HEI7BabZQpvo4aQL2U+fi7opBbUBPAIRw7W8nRab/LGIosl5WWpByFaS4CqYriol7x/BSUwpq2fwl1XwcXjixe62GxpkNTsHTZw1KOxEZvCr4c+xpnJPmD8k7YIz7MU4OZiWA4nZiCZWyzl6+yOm//S7O/xcecg4T/YO6piHtRpM3FrGAddWWbY+IZuAqMKoXMkHf9Nzu3/wsnG5UmHSTjCzs7Oys/McsysheEw5TwHMccEDsC0vLFMBJw0fR5/G5Y0kMBEo76va0ru08M36POLpSl4mj9Z7M3Mzs/O");
        private static int[] order = new int[] { 4,3,3,5,10,9,6,11,9,9,13,13,13,13,14 };
        private static int key = 207;
    }
}
