/*
 * Supplies a Gettext resource set holding one translated message and a two-form plural rule,
 * filling its table lazily on first read.
 */
namespace Updater {
    using System.Collections;
    using GNU.Gettext;
    
    
    public class Updater_pt_BR : GettextResourceSet {
        
        public Updater_pt_BR() {
        }
        
        public override string PluralForms {
            get {
                // Form index is 1 only when n exceeds one: n=0 or 1 gives form 0, n=2 gives form
                // 1.
                return "nplurals=2; plural=(n > 1);";
            }
        }
        
        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                lock (this) {
                    // The second check stops a thread that waited on the lock from adding the same
                    // key again, which Hashtable.Add would reject.
                    if ((TableInitialized == false)) {
                        if ((Table == null)) {
                            Table = new Hashtable();
                        }
                        Hashtable temp = Table;
                        temp.Add(@"Open Rails Updater", @"Atualizador do Open Rails");
                        TableInitialized = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds a new empty table on each call, so there are no plural entries.
        /// </summary>
        public static Hashtable GetMsgidPluralTable() {
            Hashtable temp = new Hashtable();
            return temp;
        }
    }
}
