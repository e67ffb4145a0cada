/*
 * Marker attribute with one public AllMembers flag; it declares no usage restrictions.
 */
using System;

namespace Model
{
    public class PreserveAttribute : Attribute
    {
        public bool AllMembers;

        public PreserveAttribute() : base()
        {
        }
    }
}
