/*
 * Supplies a gettext resource set that maps unit abbreviations to display strings and uses a
 * three-form plural rule. ReadResources fills the shared Table once, checking TableInitialized
 * both before and inside the lock. GetMsgidPluralTable returns an empty table, so no plural
 * entries exist.
 */
using System.Collections;
using GNU.Gettext;

namespace NORVELIN.Common {
  public class __UESCAPED__NORVELIN_u002eCommon_cs : GettextResourceSet {
        public __UESCAPED__NORVELIN_u002eCommon_cs() {
        }

        public override string PluralForms {
            get {
                // n=1 picks form 0, n=3 picks form 1, and n=0 or n=5 picks form 2.
                return "nplurals=3; plural=(n==1) ? 0 : (n>=2 && n<=4) ? 1 : 2;";
            }
        }

        protected override void ReadResources() {
            if ((!TableInitialized)) {
                lock (this) {
                    if ((!TableInitialized)) {
                        if ((Table == null)) {
                            Table = new Hashtable();
                        }
                        Hashtable cache = Table;
                        cache.Add("m", "m");
                        cache.Add("km", "km");
                        cache.Add("mi", "mi");
                        cache.Add("yd", "Yard");
                        cache.Add("km/h", "km/h");
                        cache.Add("mph", "mph");
			// Set only after every Add, so a later call cannot Add duplicate keys, which Hashtable
			// rejects with an exception.
			TableInitialized = true;
                    }
                }
            }
        }

        public static Hashtable GetMsgidPluralTable() {
            Hashtable result = new Hashtable();
            return result;
        }
    }
}
