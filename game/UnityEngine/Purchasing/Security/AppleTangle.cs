namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// Empty constructor; Data() is static, so an instance is never needed to reach it.
        /// </summary>
        public AppleTangle()
        {
        }
        
        public static byte[] Data() {
            return Obfuscator.DeObfuscate(data, order, key);
        }
        /// <summary>
        /// Decoded from Base64 once, during type initialization. A malformed string would throw
        /// FormatException there, which surfaces as TypeInitializationException on first access to
        /// the class.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("9fCm7v335ffn2COatGeF+g0HmH66K4VswOeWUoRnOt7x8PLz8lBx8t/TkJaBh5qVmpCSh5bTg5yfmpCKgZKQh5qQltOAh5KHlp6WnYeA3cNx8vP1+tl1u3UEkJf28sNyAcPZ9YOfltOhnJyH07Cyw+3k/sPFw8fBitOSgICGnpaA05KQkJaDh5KdkJZE6E5gsdfh2TT87kW+b62QO7hz5Pf14PGmoMLgw+L18Kb3+eD5soODkZ+W04CHkp2XkoGX04eWgZ6A05J46notCrifBvRY0cPxG+vNC6P6INcRGCJEgyz8thLUOQKeix4URuTkmpWakJKHmpyd07KGh5ucgZqHisKHmpWakJKHltORitOSnYrTg5KBh/utw3Hy4vXwpu7T93Hy+8Nx8vfD7HZwduhqzrTEAVpos33fJ0Jj4Sv72PXy9vb08fLl7ZuHh4OAydzchNOwssNx8tHD/vX62XW7dQT+8vLyxWq/3otEHn9oLwCEaAGFIYTDvDIzkMCEBMn036UYKfzS/SlJgOq8RoyyW2sKIjmVb9eY4iNQSBfo2TDsh5ucgZqHisLlw+f18Kb38OD+soPAxanDkcL4w/r18Kb39eDxpqDC4JfG0Oa45qruQGcEBW9tPKNJMqujg5+W07CWgYealZqQkoeanJ3TsoZz59gjmrRnhfoNB5h+3bNVBLS+jOxiKO20oxj2Hq2Kd94YxVGkv6Yf05Kdl9OQloGHmpWakJKHmpyd04NbL43RxjnWJir8JZgnUdfQ4gRSX/QfjspweKDTIMs3QkxpvPmYDNgPztWU03nAmQT+cTwtGFDcCqCZqJdYUIJhtKCmMlzcskALCBCDPhVQv+XD5/Xwpvfw4P6yg4OfltOhnJyH9cP89fCm7uDy8gz39sPw8vIMw+7Zdbt1BP7y8vb288ORwvjD+vXwpjrqgQau/SaMrGgB1vBJpny+rv4CRsleB/z982H4QtLl3Ycmz/4okeVmbYn/V7R4qCflxMA4N/y+PeeaIqGWn5qSnZCW05yd04ebmoDTkJaB/G7OANi62+k7DT1GSv0qre8lOM6UfPtH0wQ4X9/TnINFzPLDf0SwPKpU9vqP5LOl4u2HIER40Mi0UCacnZfTkJydl5qHmpydgNOcldOGgJbDcfdIw3HwUFPw8fLx8fLxw/71+vbz8HHy/PPDcfL58XHy8vMXYlr61cPX9fCm9/jg7rKDg5+W07CWgYcqxYwydKYqVGpKwbEIKyaCbY1SoXyAcpM16Kj63GFBC7e7A5PLbeYGTQeAaB0hl/w4irzHK1HNCosMmDu2jey/mKNlsno3h5H443CydMB5conDcfKFw/318Kbu/PLyDPf38PHy3MNyMPX72PXy9vb08fHDckXpckDD4vXwpvf54Pmyg4OfltO6nZDdwp+W07qdkN3C1cPX9fCm9/jg7rKDhITdkoODn5bdkJye3JKDg5+WkJLTnJXTh5uW04eblp3TkoODn5qQkkLDqx+p98F/m0B87i2WgAyUrZZP3bNVBLS+jPutw+z18Kbu0Pfrw+X+9frZdbt1BP7y8vb28/Bx8vLzr8bBwsfDwMWp5P7AxsPBw8rBwsfDo1l5JikXDyP69MRDhobS");
        private static int[] order = new int[] { 30,27,44,46,34,6,40,59,44,42,16,53,53,39,33,49,35,39,48,57,39,40,44,39,34,32,49,45,54,51,56,34,53,51,45,57,39,48,38,44,40,52,43,56,51,57,58,55,50,53,54,54,56,58,54,56,58,57,58,59,60 };
        private static int key = 243;
    }
}
