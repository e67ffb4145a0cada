/*
 * Carries a premium flag, a server time and an optional expiration date, and renders them as text
 * through a format string.
 */
using System;
using System.Globalization;

namespace Model
{
    public class PremiumStateResult
    {
        private bool isPremium;
        private DateTime serverTime;
        private DateTime? expirationDate;

        public PremiumStateResult()
        {
        }

        public bool IsPremium
        {
            get
            {
                return isPremium;
            }
            set
            {
                isPremium = value;
            }
        }

        public DateTime ServerTime
        {
            get
            {
                return serverTime;
            }
            set
            {
                serverTime = value;
            }
        }

        public DateTime? ExpirationDate
        {
            get
            {
                return expirationDate;
            }
            set
            {
                expirationDate = value;
            }
        }

        public override string ToString()
        {
            String format = A.ND.K(727);
            Object[] args = new Object[3];
            // Placeholders 0, 1 and 2 receive the flag, the server time and the expiration text.
            args[0] = IsPremium.ToString();
            // Both dates use the same format from A.ND.K(830) with the invariant culture, so the
            // text does not change with the current culture.
            args[1] = ServerTime.ToString(A.ND.K(830), CultureInfo.InvariantCulture);
            string expiration;
            if (!ExpirationDate.HasValue)
            {
                // A missing expiration date is shown as the fixed text from A.ND.K(833).
                expiration = A.ND.K(833);
            }
            else
            {
                expiration = ExpirationDate.Value.ToString(A.ND.K(830), CultureInfo.InvariantCulture);
            }
            args[2] = expiration;
            return String.Format(format, args);
        }
    }
}
