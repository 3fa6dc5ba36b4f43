/*
 * Supplies Hungarian menu translations to the gettext resource set it extends. ReadResources fills
 * the inherited Table once, keyed by English message text, and PluralForms gives the plural-choice
 * rule.
 */
namespace NORVELIN.Menu {
    public class __UESCAPED__NORVELIN_u002eMenu_hu : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__NORVELIN_u002eMenu_hu() {
        }
        
        /// <summary>
        /// Two forms: index 0 when n is 1, index 1 otherwise, so n = 0 or n = 5 picks index 1.
        /// </summary>
        public override string PluralForms {
            get {
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                global::System.Collections.Hashtable temp3;
                global::NORVELIN.Menu.__UESCAPED__NORVELIN_u002eMenu_hu temp4;
                // The inner recheck under the lock stops two concurrent first callers from both
                // adding keys, since Hashtable.Add throws on a duplicate key.
                global::System.Threading.Monitor.Enter(temp4 = this);
                try {
                    if ((TableInitialized == false)) {
                        if ((base.Table == null)) {
                            base.Table = new global::System.Collections.Hashtable();
                        }
                        temp3 = base.Table;
                        temp3.Add("- Explore Route -", "- Vonalbejárás -");
                        temp3.Add("+ Explore in Activity Mode +", "- Vonalbejárás szolgálatként -");
                        temp3.Add("Not same route:", "Idegen pályáról:");
                        temp3.Add("load error:", "betöltési hiba:");
                        temp3.Add("unnamed:", "névtelen:");
                        temp3.Add("missing:", "hiányzik:");
                        temp3.Add("Activity \'{0}\' is excluded.", "\'{0}\' szolgálat kizárva.");
                        temp3.Add("- Any Locomotive -", "- Bármelyik jármű -");
                        temp3.Add("Locomotive \'{0}\' is excluded.", "\'{0}\' jármű kizárva.");
                        temp3.Add("Start at: {0}", "Kiindulási állomás: {0}");
                        temp3.Add("Heading to: {0}", "Útirány: {0}");
                        // Set only after every entry is added; if an Add throws, the flag stays
                        // false and the finally block still releases the lock.
                        TableInitialized = true;
                    }
                }
                finally {
                    global::System.Threading.Monitor.Exit(temp4);
                }
            }
        }
        
        /// <summary>
        /// Builds a fresh, empty table on each call, so no plural message keys are registered.
        /// </summary>
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable temp5 = new global::System.Collections.Hashtable();
            return temp5;
        }
    }
}
