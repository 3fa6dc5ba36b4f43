/*
 * Supplies German translations for menu strings by filling the shared Table hashtable of a
 * GettextResourceSet, keyed by the English message text. ReadResources fills it at most once per
 * instance, using double-checked locking on the instance itself. PluralForms gives the rule for
 * picking a plural form, and GetMsgidPluralTable returns an empty table, so no entry has plural
 * variants.
 */
namespace NORVELIN.Menu {
    
    public class __UESCAPED__NORVELIN_u002eMenu_de : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__NORVELIN_u002eMenu_de() {
        }
        
        public override string PluralForms {
            get {
                // The expression gives form index 0 for n = 1, and index 1 for n = 0 or n = 2.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            global::System.Collections.Hashtable table;
            bool lockTaken = false;
            global::NORVELIN.Menu.__UESCAPED__NORVELIN_u002eMenu_de _this = default(global::NORVELIN.Menu.__UESCAPED__NORVELIN_u002eMenu_de);
            // This unlocked check skips the lock once the table is filled. The repeat check under
            // the lock covers a thread that filled it while this one waited.
            if ((TableInitialized == false)) {
                lockTaken = false;
                try {
                    // Enter sets lockTaken only when the monitor is acquired, so the finally block
                    // releases only a lock that is held.
                    global::System.Threading.Monitor.Enter((object)(_this = this), ref lockTaken);
                    if ((TableInitialized == false)) {
                        if ((Table == null)) {
                            Table = new global::System.Collections.Hashtable();
                        }
                        table = Table;
                        // Hashtable.Add throws on a duplicate key, so each msgid may appear only
                        // once.
                        table.Add(@"- Explore Route -", @"- Route erkunden -");
                        table.Add(@"+ Explore in Activity Mode +", @"+ Route erkunden im Aufgabenmodus +");
                        table.Add(@"Not same route:", @"Falsche Route:");
                        table.Add(@"load error:", @"Ladefehler:");
                        table.Add(@"unnamed:", @"unbenannt:");
                        table.Add(@"missing:", @"fehlt:");
                        // The translation keeps the {0} placeholder, so the same format argument
                        // fills it.
                        table.Add(@"Activity '{0}' is excluded.", @"Aufgabe '{0}' wurde ausgeschlossen.");
                        table.Add(@"- Any Locomotive -", @"- Beliebige Lokomotive -");
                        table.Add(@"Locomotive '{0}' is excluded.", @"Lokomotive '{0}' wurde ausgeschlossen.");
                        table.Add(@"Start at: {0}", @"Startpunkt: {0}");
                        table.Add(@"Heading to: {0}", @"Richtung: {0}");
                        // The flag is set only after every entry has been added.
                        TableInitialized = true;
                    }
                }
                finally {
                    if (lockTaken) {
                        global::System.Threading.Monitor.Exit((object)(_this));
                    }
                }
            }
        }
        
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            // A new empty table is built on each call.
            global::System.Collections.Hashtable result = new global::System.Collections.Hashtable();
            return result;
        }
    }
}
