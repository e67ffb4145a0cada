namespace A {
    /// <summary>
    ///    <para> Fibonacci sequence helper.</para>
    /// </summary>
    internal class FibonacciSequence {
        /// <summary>
        ///    <para> Computes a Fibonacci number.</para>
        /// </summary>
        /// <returns>
        ///    <para> string.</para>
        /// </returns>
        public static string Compute() {
            // The loop runs 86 times, and the result stays within the range of long.
            int remaining = 88;
            long previous = 0;
            long current = 1;
            // Each step moves the pair one position forward: (previous, current) becomes (current,
            // previous + current).
            while ((--remaining > 1)) {
                long temp = previous;
                previous = current;
                current += temp;
            }
            return current.ToString();
        }
    }
}
