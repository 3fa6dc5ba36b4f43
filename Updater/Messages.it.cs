/*
 * Provides an Italian gettext resource set with one translation. ReadResources fills the inherited
 * table once, under a lock on the instance. PluralForms gives a two-form rule, and
 * GetMsgidPluralTable returns a new empty table.
 */
namespace Updater {
    
    
    public class Updater_it : GNU.Gettext.GettextResourceSet {
        
        public Updater_it() {
        }
        
        public override string PluralForms {
            get {
                // With n = 1 the expression is 0 (singular), and n = 0 or n = 2 give 1 (plural).
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            System.Collections.Hashtable tab = null;
            Updater_it lockTarget = null;
            // The flag is checked again after taking the lock, so a racing thread cannot add
            // entries twice.
            if ((this.TableInitialized == false)) {
                bool locked = false;
                try {
                    // The by-ref flag lets the finally block release the lock only if Enter
                    // acquired it.
                    System.Threading.Monitor.Enter(lockTarget = this, ref locked);
                    if ((this.TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new System.Collections.Hashtable();
                        }
                        tab = this.Table;
                        // Hashtable.Add throws on a duplicate key, so the initialization guard
                        // must run before it.
                        tab.Add("Open Rails Updater", "Aggiornamento di Open Rails");
                        this.TableInitialized = true;
                    }
                }
                finally {
                    if ((locked != false)) {
                        System.Threading.Monitor.Exit(lockTarget);
                    }
                }
            }
        }
        
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable pluralTable = new System.Collections.Hashtable();
            return pluralTable;
        }
    }
}
