#pragma warning disable 1591

namespace NORVELIN.Menu {
    public class __UESCAPED__NORVELIN_u002eMenu_cs : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__NORVELIN_u002eMenu_cs() {
        }
        
        public override string PluralForms {
            get {
                // Picks one of three forms from count n: n=1 gives 0, n=3 gives 1, n=5 or n=0
                // gives 2.
                return "nplurals=3; plural=(n==1) ? 0 : (n>=2 && n<=4) ? 1 : 2;";
            }
        }
        
        protected override void ReadResources() {
            // Checked without the lock and again inside it, so one thread fills the table;
            // Hashtable.Add throws on a duplicate key, so a second fill would fail.
            if ((this.TableInitialized == false)) {
                lock(this) {
                    if ((this.TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new System.Collections.Hashtable();
                        }
                        System.Collections.Hashtable resourceTable = this.Table;
                        // Keys are source msgids and values their translations; each {0}
                        // placeholder stays in the value so formatting still fills it.
                        resourceTable.Add("- Explore Route -", "- Prozkoumat trasu -");
                        resourceTable.Add("load error:", "chyba načtení:");
                        resourceTable.Add("unnamed:", "nepojmenované:");
                        resourceTable.Add("missing:", "chybí:");
                        resourceTable.Add("Activity \'{0}\' is excluded.", "Aktivita \'{0}\' je vyloučena.");
                        resourceTable.Add("- Any Locomotive -", "- Lokomotiva -");
                        resourceTable.Add("Locomotive \'{0}\' is excluded.", "Lokomotiva \'{0}\' je vyloučena.");
                        resourceTable.Add("Start at: {0}", "Začít v: {0}");
                        resourceTable.Add("Heading to: {0}", "Jet do: {0}");
                        // Set only after every entry is added, so a thread passing the outer check
                        // never sees a partial table.
                        this.TableInitialized = true;
                    }
                }
            }
        }
        
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            // A new, empty table each call: no message here has plural variants.
            System.Collections.Hashtable resourceTable = new System.Collections.Hashtable(1);
            return resourceTable;
        }
    }
}

#pragma warning restore 1591
