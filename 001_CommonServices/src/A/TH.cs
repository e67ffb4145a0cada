namespace A {
    /// <summary>
    ///    <para> Reads CommonServices' hidden strings. Their table is encrypted and this source
    ///    holds neither the table nor a decoder, so a read stops here.</para>
    /// </summary>
    internal class TH {
        public static string F(int index) {
            throw new System.NotSupportedException("The string table is encrypted and this source holds no decoder.");
        }
    }
}
