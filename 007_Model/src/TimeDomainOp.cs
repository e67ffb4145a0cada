namespace Model
{
    /// <summary>
    /// Class for getting mathematical operation between time domains
    /// </summary>
    public class TimeDomainOp
    {
        /// <summary>
        /// Operation enum
        /// </summary>
        public enum Opertion
        {
            /// <summary>
            /// Union
            /// </summary>
            Union, 
            /// <summary>
            /// Subtraction
            /// </summary>
            Subtraction, 
            /// <summary>
            /// Intersection
            /// </summary>
            Intersection
        };

        /// <summary>
        /// Defaults to Union because that is the first enum value, so a character other than '+',
        /// '-' or '*' also gives a union.
        /// </summary>
        private Opertion _opertion;
       

        /// <summary>
        /// Constructor of object that encapsulates math operation between time domains.
        /// </summary>
        /// <param name="chOp">'+' fro union, '-' for subtraction, '*' for intersection and any other for union</param>
        public TimeDomainOp(char chOp)
        {
            // There is no default branch; an unknown character leaves the field at its default
            // value, Union.
            switch (chOp)
            {
                case '+':
                    _opertion = Opertion.Union;
                    break;
                case '-':
                    _opertion = Opertion.Subtraction;
                    break;
                case '*':
                    _opertion = Opertion.Intersection;
                    break;
            }
        }

        /// <summary>
        /// Retrieve information whether is the operation is priority operation
        /// </summary>
        /// <returns></returns>
        public bool IsPriorityOp()
        {
            // Only intersection has priority; MultipleTimeDomain resolves every intersection
            // before any union or subtraction.
            return _opertion == Opertion.Intersection;
        }

        /// <summary>
        /// Do math operation between time domans
        /// </summary>
        /// <param name="a">first argument</param>
        /// <param name="b">second argument</param>
        /// <returns></returns>
        public bool Resolve(bool a, bool b)
        {
            switch (_opertion)
            {
                case Opertion.Intersection:
                    return a && b;
                case Opertion.Union:
                    return a || b;
                case Opertion.Subtraction:
                    // Subtraction is true only when the time is in the left domain and not in the
                    // right one.
                    return a && !b;
                default:
                    // Not reachable with the three defined values, unless an out-of-range value is
                    // cast into the field.
                    return false;
            }
        }
    }
}
