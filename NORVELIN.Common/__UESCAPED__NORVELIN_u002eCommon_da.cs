/*
 * A gettext resource set that supplies translations for unit labels: ReadResources fills a shared
 * Hashtable once, mapping each message id to itself except "km/h", which becomes "km/t".
 * PluralForms supplies the two-form plural rule, and GetMsgidPluralTable reports that no message
 * ids carry plural variants.
 */
namespace NORVELIN.Common
{
    public class __UESCAPED__NORVELIN_u002eCommon_da : global::GNU.Gettext.GettextResourceSet
    {
        public __UESCAPED__NORVELIN_u002eCommon_da()
        {
        }

        /// <summary>
        /// Two forms: n = 1 selects form 0, while n = 0 or 2 gives true (1) and selects form 1.
        /// </summary>
        public override string PluralForms
        {
            get
            {
                return "nplurals=2; plural=(n != 1);";
            }
        }

        protected override void ReadResources()
        {
            // The outer check skips the lock once the table is filled; the inner check stops a
            // second thread from repeating Add calls, which would throw ArgumentException on
            // duplicate keys.
            if (!TableInitialized)
            {
                lock (this)
                {
                    if (!TableInitialized)
                    {
                        // A table assigned earlier is kept and extended rather than replaced.
                        if (Table == null) this.Table = new global::System.Collections.Hashtable();
                        global::System.Collections.Hashtable t = Table;
                        /* m */
                        t.Add("m", "m");
                        /* km */
                        t.Add("km", "km");
                        /* mi */
                        t.Add("mi", "mi");
                        /* yd */
                        t.Add("yd", "yd");
                        /* km/h */
                        t.Add("km/h", "km/t");
                        /* mph */
                        t.Add("mph", "mph");
                        /* kPa */
                        t.Add("kPa", "kPa");
                        /* bar */
                        t.Add("bar", "bar");
                        /* psi */
                        t.Add("psi", "psi");
                        /* inHg */
                        t.Add("inHg", "inHg");
                        /* kgf/cm^2 */
                        t.Add("kgf/cm^2", "kgf/cm^2");
                        // Set only after every entry is added.
                        TableInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new, empty table on each call because none of these entries has a plural form.
        /// </summary>
        public static global::System.Collections.Hashtable GetMsgidPluralTable()
        {
            global::System.Collections.Hashtable t = new global::System.Collections.Hashtable();
            return t;
        }
    }
}
