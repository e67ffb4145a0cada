/*
 * Unpacks one packed int into a restriction kind, a value and a time-domain offset, all set only
 * by the constructor. The top four bits select the kind, and the kind decides which of the
 * remaining bits hold the offset and the value.
 */
using System;

namespace Model
{
    public class RestrictionInTime
    {
        private RestrictionInTime.RestrictionType type;
        private int value;
        private int timeDomainOffset;

        public RestrictionInTime(int restrOffset)
        {
            // The mask keeps bits 28-31 even for negative input, giving 0 to 15; anything other
            // than 7 or 8 becomes Any with zero value and offset.
            Type = (RestrictionInTime.RestrictionType) ((restrOffset & 4026531840L) >> 28);
            Value = 0;
            TimeDomainOffset = 0;
            switch (Type)
            {
                case RestrictionInTime.RestrictionType.Speed:
                    TimeDomainOffset = restrOffset & 4194303;
                    // Bits 22-26 hold a speed code: codes below 27 step by 5 (10 gives 50, 26
                    // gives 130), and codes 27 to 31 step by 10 from 140 to 180.
                    if ((restrOffset & 130023424) >> 22 < 27)
                    {
                        Value = ((restrOffset & 130023424) >> 22)*5;
                        return;
                    }
                    Value = 130 + (((restrOffset & 130023424) >> 22) - 26)*10;
                    return;
                case RestrictionInTime.RestrictionType.Direction:
                    // The offset is the low 26 bits and the value the low 2 bits, which also form
                    // part of the offset.
                    TimeDomainOffset = restrOffset & 67108863;
                    Value = restrOffset & 3;
                    return;
                default:
                    Type = RestrictionInTime.RestrictionType.Any;
                    return;
            }
        }

        public RestrictionInTime.RestrictionType Type
        {
            get
            {
                return type;
            }
            private set
            {
                type = value;
            }
        }

        public int Value
        {
            get
            {
                return this.value;
            }
            private set
            {
                this.value = value;
            }
        }

        public int TimeDomainOffset
        {
            get
            {
                return timeDomainOffset;
            }
            private set
            {
                timeDomainOffset = value;
            }
        }

        public enum RestrictionType
        {
            Any = 0,
            Speed = 7,
            Direction = 8,
        }
    }
}
