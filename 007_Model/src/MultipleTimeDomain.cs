using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// Consists of multiple TimeDomains, it represents a compound time domain
    /// </summary>
    public class MultipleTimeDomain : ITimeDomain
    {
        /// <summary>
        /// One slot per sub domain; _ops must hold exactly one fewer item than _subDomains, since
        /// op i joins slots i and i+1.
        /// </summary>
        private readonly List<ITimeDomain> _subDomains;
        
        private readonly List<TimeDomainOp> _ops;

        /// <summary>
        /// Constructor for MultipleTimeDomain
        /// </summary>
        /// <param name="subDomains">the collection of sibdomains</param>
        /// <param name="ops">the collection of operations used for mathematical resolution of expression</param>
        public MultipleTimeDomain(List<ITimeDomain> subDomains, List<TimeDomainOp> ops)
        {
            // The lists are stored as given, not copied; later changes by the caller are seen by
            // IsInTimeInterval.
            _subDomains = subDomains;
            _ops = ops;
        }

        /// <summary>
        /// This method resolves mathematical expression of TimeDomains
        /// </summary>
        /// <param name="time">time in time domain</param>
        /// <returns></returns>
        public bool IsInTimeInterval(DateTime time)
        {

            // Work on a copy because intersections are removed from the list as they are resolved.
            var ops = new List<TimeDomainOp>(this._ops);
            
            //each item in a list is a result of a sub domain or of a resolved operation
            var results = new List<bool>();
            //each item is a index in a collection of sub domains, the total collection is countOfResults size
            var subResults = new List<int>();
            // Each slot starts as a pointer to its sub domain; -1 later marks that the slot
            // already holds an evaluated result.
            for(var i = 0; i < _subDomains.Count; i++)
            {
                results.Add(false);
                subResults.Add(i);
            }

            var lookForNext = false;
            //do operations AND and resolve result, until we do ops == 0
            do
            {
                // Intersections bind tighter than union and subtraction, so each pass resolves the
                // first one found and restarts, because removing an entry shifts every later
                // index.
                lookForNext = false;
                for (var i = 0; i < ops.Count; i++)
                {
                    if (ops[i].IsPriorityOp())
                    {
                        // A sub domain is evaluated only on first use, so a slot already merged by
                        // an earlier intersection is not evaluated again.
                        if (subResults[i] != -1)
                        {
                            results[i] = _subDomains[subResults[i]].IsInTimeInterval(time);
                            subResults[i] = -1;
                        }
                        if (subResults[i + 1] != -1)
                        {
                            results[i + 1] = _subDomains[subResults[i + 1]].IsInTimeInterval(time);
                        subResults[i + 1] = -1;
                        }
                        // The two slots collapse into one; for A*B+C the list becomes (A*B)+C and
                        // ops shrinks by one.
                        results[i] = ops[i].Resolve(results[i], results[i + 1]);
                        results.RemoveAt(i + 1);
                        subResults[i] = -1;
                        subResults.RemoveAt(i + 1);
                        ops.RemoveAt(i);

                        // With no operators left, the single remaining slot is the value of the
                        // whole expression.
                        if (ops.Count == 0)
                        {
                            return results[i];
                        }
                        lookForNext = true;
                        break;
                    }
                }
            }
            while (lookForNext);

            //all other operations are Union or subtraction, order doesn't matter
            for (var i = 0; i < ops.Count; i++)
            {
                // The remaining operators are applied left to right, and each result is carried
                // into slot i+1 for the next operator.
                if (subResults[i] != -1)
                {
                    results[i] = _subDomains[subResults[i]].IsInTimeInterval(time);
                    subResults[i] = -1;
                }
                if (subResults[i + 1] != -1)
                {
                    results[i + 1] = _subDomains[subResults[i + 1]].IsInTimeInterval(time);
                    subResults[i + 1] = -1;
                }
                results[i + 1] = ops[i].Resolve(results[i], results[i + 1]);
            }
            // The last slot holds the value of the whole expression. With no operators the result
            // is true without checking any sub domain.
            return ops.Count == 0 || results[ops.Count];
        }
    }
}
