/*
 * Supplies an Italian translation table for a gettext resource set, mapping one message key to its
 * Italian text. ReadResources fills the inherited Hashtable once, under a lock on the instance,
 * with TableInitialized checked before and after locking.
 */
namespace Norvelin.Formats.OR {
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_it : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_it() {
        }
        public override string PluralForms {
            get {
                // For n=1 the expression gives 0 (singular); any other count, including 0, gives
                // 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        protected override void ReadResources() {
            if (!TableInitialized) {
                global::System.Collections.Hashtable table;
                global::Norvelin.Formats.OR.__UESCAPED__Norvelin_u002eFormats_u002eOR_it lockObject;
                global::System.Threading.Monitor.Enter((object)(lockObject = this));
                try {
                    // Rechecked inside the lock because another thread may have filled the table
                    // meanwhile, and Hashtable.Add throws on a duplicate key.
                    if (!TableInitialized) {
                        if (((global::System.Resources.ResourceSet)this).Table == null) {
                            ((global::System.Resources.ResourceSet)this).Table = new global::System.Collections.Hashtable();
                        }
                        table = ((global::System.Resources.ResourceSet)this).Table;
                        table.Add((object)"Start time: {0}", (object)"Orario di partenza: {0}");
                        // Set last, so the flag is true only once the entry is in the table.
                        TableInitialized = true;
                    }
                } finally {
                    global::System.Threading.Monitor.Exit((object)lockObject);
                }
            }
        }
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            // Returned empty, so no message here has a plural form.
            global::System.Collections.Hashtable table = new global::System.Collections.Hashtable();
            return table;
        }
    }
}
