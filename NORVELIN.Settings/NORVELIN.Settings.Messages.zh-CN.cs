/*
 * Supplies a fixed Chinese message table for gettext-style lookup. ReadResources fills the
 * inherited Table once, under a lock on the instance, keyed by English message text. PluralForms
 * declares a single plural form, and GetMsgidPluralTable returns an empty table.
 */
namespace NORVELIN.Settings {
    public class __UESCAPED__NORVELIN_u002eSettings_zh_CN : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__NORVELIN_u002eSettings_zh_CN() {
        }

        public override string PluralForms {
            get {
                // One plural form, so every count maps to index 0.
                return "nplurals=1; plural=0;";
            }
        }

        protected override void ReadResources() {
            if (!TableInitialized) {
                global::System.Collections.Hashtable table;
                global::NORVELIN.Settings.__UESCAPED__NORVELIN_u002eSettings_zh_CN __UESCAPED__lock___object;
                global::System.Threading.Monitor.Enter(__UESCAPED__lock___object = this);
                try {
                    // The flag is checked again after taking the lock so that two racing threads
                    // cannot both add the same keys, which Hashtable.Add would reject with an
                    // exception.
                    if (!TableInitialized) {
                        if ((Table == null)) {
                            Table = new global::System.Collections.Hashtable();
                        }
                        table = Table;
                        table.Add("{0} requires and is modified by Shift", "需要{0} 并同时按Shift键");
                        table.Add("{0} requires and is modified by Control", "需要{0} 并同时按Control键");
                        table.Add("{0} requires and is modified by Alt", "需要{0} 并同时按Alt键");
                        table.Add("{0} and {1} both match {2}", "{0} 和{1}键都控制 {2}");
                        // Set only after every entry has been added.
                        TableInitialized = true;
                    }
                }
                finally {
                    global::System.Threading.Monitor.Exit(__UESCAPED__lock___object);
                }
            }
        }

        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable table = new global::System.Collections.Hashtable();
            return table;
        }
    }
}
