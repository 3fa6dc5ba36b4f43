/*
 * Supplies the Italian text for one message, filling the lookup table lazily on first load, and
 * states the two-form plural rule.
 */
namespace NORVELIN.Formats {
    public class __UESCAPED__NORVELIN_u002eFormats_it : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__NORVELIN_u002eFormats_it() {
        }
        public override string PluralForms { 
            get {
                // A count of 1 picks form 0 and any other count picks form 1; for example, 0 items
                // gives form 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        protected override void ReadResources() {
            if (!TableInitialized) {
                NORVELIN.Formats.__UESCAPED__NORVELIN_u002eFormats_it self;
                lock((self = this)) {
                    // Checked again inside the lock so a second thread does not repeat Add on an
                    // existing key, which Hashtable rejects.
                    if (!TableInitialized) {
                        if (!(Table != null)) {
                            Table = new global::System.Collections.Hashtable();
                        }
                        global::System.Collections.Hashtable _ = Table;
                        _.Add("Start time: {0}", "Orario di partenza: {0}");
                        TableInitialized = true;
                    }
                }
            }
        }
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            // A new, empty table is built on each call.
            global::System.Collections.Hashtable table = new global::System.Collections.Hashtable();
            return table;
        }
    }
}
