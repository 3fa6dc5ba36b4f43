/*
 * Supplies a fixed set of Czech message translations and a three-form plural rule to gettext
 * lookup, filling the shared table lazily and once under a lock.
 */
namespace NORVELIN.Settings {
    
    
    public class __UESCAPED__NORVELIN_u002eSettings_cs : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__NORVELIN_u002eSettings_cs() : 
                base() {
        }
        
        public override string PluralForms {
            get {
                // Form 0 is for n=1, form 1 for 2 to 4 (n=3 gives 1), and form 2 otherwise,
                // including 0 and 5.
                return "nplurals=3; plural=(n==1) ? 0 : (n>=2 && n<=4) ? 1 : 2;";
            }
        }
        
        protected override void ReadResources() {
            // Once the table is filled, this unlocked check skips locking; the inner check stops a
            // racing thread re-adding keys, which Hashtable.Add would reject by throwing.
            if ((this.TableInitialized == false)) {
                System.Collections.Hashtable LocalResourceTable;
                NORVELIN.Settings.__UESCAPED__NORVELIN_u002eSettings_cs LocalResourceSet;
                System.Threading.Monitor.Enter(LocalResourceSet = this);
                try {
                    if ((this.TableInitialized == false)) {
                        if ((base.Table == null)) {
                            base.Table = new System.Collections.Hashtable();
                        }
                        LocalResourceTable = base.Table;
                        LocalResourceTable.Add("{0} requires and is modified by Shift", "{0} vyžaduje stisknutí Shift");
                        LocalResourceTable.Add("{0} requires and is modified by Control", "{0} vyžaduje stisknutí Control");
                        LocalResourceTable.Add("{0} requires and is modified by Alt", "{0} vyžaduje stisknutí Alt");
                        LocalResourceTable.Add("{0} and {1} both match {2}", "{0} a {1} jsou totožné s {2}");
                        this.TableInitialized = true;
                    }
                }
                finally {
                    // Releasing in finally means a throwing Add cannot leave the lock held.
                    System.Threading.Monitor.Exit(LocalResourceSet);
                }
            }
        }
        
        /// <summary>
        /// Every call returns a new empty table, so no message here has plural forms.
        /// </summary>
        public static new System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable MsgidPluralTable = new System.Collections.Hashtable();
            return MsgidPluralTable;
        }
    }
}
