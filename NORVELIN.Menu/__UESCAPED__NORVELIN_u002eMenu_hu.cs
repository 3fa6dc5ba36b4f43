/*
 * Supplies Hungarian translations for menu text through gettext: an English message id maps to its
 * Hungarian string. The table is filled once, on first read, under a double-checked lock, and the
 * language uses two plural forms.
 */
namespace NORVELIN.Menu {
    public class __UESCAPED__NORVELIN_u002eMenu_hu : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__NORVELIN_u002eMenu_hu() {
        }
        public override string PluralForms {
            get {
                // A count of 1 selects form 0; any other count, such as 0 or 2, selects form 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        protected override void ReadResources() {
            if (!TableInitialized) {
                lock (this) {
                    // This check is repeated inside the lock so that a second thread cannot add
                    // the keys again, since Hashtable.Add throws on a duplicate key.
                    if (!TableInitialized) {
                        if (Table == null) {
                            Table = new global::System.Collections.Hashtable();
                        }
                        global::System.Collections.Hashtable table = Table;
                        table.Add("- Explore Route -", "- Vonalbejárás -");
                        table.Add("+ Explore in Activity Mode +", "");
                        table.Add("Not same route:", "");
                        table.Add("load error:", "betöltési hiba:");
                        table.Add("unnamed:", "névtelen:");
                        table.Add("missing:", "hiányzik:");
                        table.Add("Activity '{0}' is excluded.", "'{0}' szolgálat kizárva.");
                        table.Add("- Any Locomotive -", "- Bármelyik jármű -");
                        table.Add("Locomotive '{0}' is excluded.", "'{0}' jármű kizárva.");
                        table.Add("Start at: {0}", "Kiindulási állomás: {0}");
                        table.Add("Heading to: {0}", "Útirány: {0}");
                        // The flag is set only after every entry has been added.
                        TableInitialized = true;
                    }
                }
            }
        }
        /// <summary>
        /// Each call returns a new, empty table, so no message here has plural variants.
        /// </summary>
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable table = new global::System.Collections.Hashtable();
            return table;
        }
    }
}
