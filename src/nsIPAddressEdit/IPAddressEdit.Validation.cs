using System.Globalization;

namespace nsIPAddressEdit
{
    /// <summary>
    /// The address rule on its own, without the control, so code with no window can use it.
    /// </summary>
    public partial class IPAddressEdit
    {
        /// <summary>
        /// True for a dotted address of exactly four decimal fields, each 0 to 255.
        /// </summary>
        public static bool IsValid(string address)
        {
            if (address == null) return false;
            string[] fields = address.Split('.');
            if (fields.Length != 4) return false;
            foreach (string field in fields)
            {
                if (!IsValidField(field)) return false;
            }
            return true;
        }

        /// <summary>
        /// Digits only (no sign, no spaces), value 0 to 255.
        /// </summary>
        private static bool IsValidField(string field)
        {
            byte value;
            return byte.TryParse(field, NumberStyles.None, CultureInfo.InvariantCulture, out value);
        }
    }
}
