/*
 * Provides Danish translations for two format strings as a gettext resource set. ReadResources
 * fills the shared Table once under a lock, PluralForms supplies a two-form plural rule, and the
 * plural lookup table is empty.
 */
namespace NORVELIN.Formats {
    public class __UESCAPED__NORVELIN_u002eFormats_da : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__NORVELIN_u002eFormats_da() {
        }
        
        public override string PluralForms {
            get {
                // For n = 1 the expression yields 0 (singular form); for n = 0 or 2 it yields 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                System.Collections.Hashtable temp_table;
                NORVELIN.Formats.__UESCAPED__NORVELIN_u002eFormats_da _list;
                System.Threading.Monitor.Enter(_list = this);
                try {
                    // This second check runs under the lock, so a thread that waited does not Add
                    // the same keys again, which Hashtable.Add would reject with an exception.
                    if ((TableInitialized == false)) {
                        if ((Table == null)) {
                            Table = new System.Collections.Hashtable();
                        }
                        temp_table = Table;
                        temp_table.Add("Selected train: {0}", "Valgt tog: {0}");
                        temp_table.Add("Start time: {0}", "Start tid: {0}");
                        TableInitialized = true;
                    }
                }
                finally  {
                    // Exiting in finally releases the lock even when an Add throws.
                    System.Threading.Monitor.Exit(_list);
                }
            }
        }
        
        /// <summary>
        /// Each call returns a new empty table, so no message here has plural forms.
        /// </summary>
        public static new System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable temp_table = new System.Collections.Hashtable();
            return temp_table;
        }
    }
}
