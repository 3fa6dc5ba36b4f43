/*
 * Supplies Simplified Chinese translations for four key-binding messages as a gettext resource
 * set. ReadResources fills the inherited hashtable once, locking on the instance and checking
 * TableInitialized before and after taking the lock. PluralForms declares a single plural form,
 * and the plural table is empty.
 */
namespace NORVELIN.Settings {
    public class __UESCAPED__NORVELIN_u002eSettings_zh_CN : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__NORVELIN_u002eSettings_zh_CN() {
        }
        /// <summary>
        /// With one form and a constant expression, every count selects form index 0.
        /// </summary>
        public override string PluralForms {
            get {
                return "nplurals=1; plural=0;";
            }
        }
        protected override void ReadResources() {
            global::System.Collections.Hashtable TableVariable;
            bool __gettext_lockWasTaken = false;
            global::NORVELIN.Settings.__UESCAPED__NORVELIN_u002eSettings_zh_CN __gettext_lockObject = null;
            // The inner check stops a thread that waited on the lock from adding the keys again,
            // which Hashtable.Add would reject with an exception.
            if (!TableInitialized) {
                __gettext_lockWasTaken = false;
                try {
                    global::System.Threading.Monitor.Enter(__gettext_lockObject = this, ref __gettext_lockWasTaken);
                    if (!TableInitialized) {
                        if (((global::System.Resources.ResourceSet)this).Table == null) {
                            ((global::System.Resources.ResourceSet)this).Table = new global::System.Collections.Hashtable();
                        }
                        TableVariable = ((global::System.Resources.ResourceSet)this).Table;
                        // Keys are the English msgids; the {0}, {1} and {2} placeholders must
                        // survive in each translation for formatting.
                        TableVariable.Add("{0} requires and is modified by Shift", "需要{0} 并同时按Shift键");
                        TableVariable.Add("{0} requires and is modified by Control", "需要{0} 并同时按Control键");
                        TableVariable.Add("{0} requires and is modified by Alt", "需要{0} 并同时按Alt键");
                        TableVariable.Add("{0} and {1} both match {2}", "{0} 和{1}键都控制 {2}");
                        // Set only after every Add succeeds, so a failing Add leaves the table
                        // marked uninitialized.
                        TableInitialized = true;
                    }
                }
                finally {
                    if (__gettext_lockWasTaken) global::System.Threading.Monitor.Exit(__gettext_lockObject);
                }
            }
        }
        /// <summary>
        /// Each call returns a new empty table, since no message here has plural variants.
        /// </summary>
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable table = new global::System.Collections.Hashtable();
            return table;
        }
    }
}
