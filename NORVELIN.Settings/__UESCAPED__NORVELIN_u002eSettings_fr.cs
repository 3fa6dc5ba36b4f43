/*
 * Supplies a French translation catalog for the gettext resource set. On first use it fills a
 * shared hashtable with English message ids mapped to French strings, guarded by a lock so the
 * table is filled once. It also gives the plural rule for choosing between two forms, and an empty
 * table of plural message ids.
 */
namespace NORVELIN.Settings {
    public class __UESCAPED__NORVELIN_u002eSettings_fr : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__NORVELIN_u002eSettings_fr() {
        }
        
        public override string PluralForms {
            get {
                // Zero and one use form 0 and anything above one uses form 1, so n=1 gives 0 and
                // n=2 gives 1.
                return "nplurals=2; plural=(n > 1);";
            }
        }
        
        protected override void ReadResources() {
            global::System.Collections.Hashtable table;
            bool lockTaken = false;
            global::NORVELIN.Settings.__UESCAPED__NORVELIN_u002eSettings_fr _dummyObj = default(global::NORVELIN.Settings.__UESCAPED__NORVELIN_u002eSettings_fr);
            // Checking before and after taking the lock skips locking once the table is filled.
            if ((this.TableInitialized == false)) {
                try {
                    // The lock is this instance; the local keeps it so the matching Exit releases
                    // the same object.
                    System.Threading.Monitor.Enter((_dummyObj = this), ref lockTaken);
                    if ((this.TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new System.Collections.Hashtable();
                        }
                        table=this.Table;
                        // Hashtable.Add throws if a key already exists, so the initialized flag
                        // must stop a second fill.
                        table.Add("{0} requires and is modified by Shift","{0} nécessite d\'appuyer sur Shift");
                        table.Add("{0} requires and is modified by Control","{0} nécessite d\'appuyer sur Ctrl");
                        table.Add("{0} requires and is modified by Alt","{0} nécessite d\'appuyer sur Alt");
                        table.Add("{0} and {1} both match {2}","{0} et {1} correspondent tous les deux à la touche {2}");
                        TableInitialized = true;
                    }
                }
                finally {
                    // Exit runs only if Enter actually took the lock.
                    if (lockTaken) {
                        System.Threading.Monitor.Exit(_dummyObj);
                    }
                }
            }
        }
        
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            // Each call returns a new empty table, so no message here has plural forms.
            global::System.Collections.Hashtable table = new System.Collections.Hashtable();
            return table;
        }
    }
}
