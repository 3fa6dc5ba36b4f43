/*
 * Supplies a gettext resource set holding one translated message and a two-form plural rule, and
 * fills its lookup table once on first read.
 */
namespace Updater {
    public class Updater_qps_ploc : GNU.Gettext.GettextResourceSet {
        
                public Updater_qps_ploc() {
                }
        public override string PluralForms {
            get {
                // Picks form 0 only when n is 1 and form 1 otherwise; for example, n=1 gives 0,
                // and n=0 or n=5 gives 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                lock(this) {
                    // The flag is checked again inside the lock so that a second racing thread
                    // does not repeat Hashtable.Add, which throws on a duplicate key.
                    if ((TableInitialized == false)) {
                        if ((base.Table == null)) {
                            base.Table = new System.Collections.Hashtable();
                        }
                        System.Collections.Hashtable Item = base.Table;
                        Item.Add("Open Rails Updater", "[Óƥèñ Ráïℓƨ Ûƥδáƭèř !!!]");
                        // The flag is set only after the entry is added, so later callers skip the
                        // lock.
                        TableInitialized = true;
                    }
                }
            }
        }
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            // No message here has a plural entry, so this table is always empty.
            System.Collections.Hashtable Result = new System.Collections.Hashtable();
            return Result;
        }
    }
}
