namespace NORVELIN.Menu {
     public class __UESCAPED__NORVELIN_u002eMenu_hu : global::GNU.Gettext.GettextResourceSet {
        
        public  __UESCAPED__NORVELIN_u002eMenu_hu() {
        }
        
        public override string PluralForms {
            get {
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            if ((this.TableInitialized == false)) {
                System.Collections.Hashtable table;
                lock(this) {
                    if ((this.TableInitialized == false)) {
                        if ((((System.Resources.ResourceSet)(this)).Table == null)) {
                            ((System.Resources.ResourceSet)(this)).Table = new System.Collections.Hashtable();
                        }
                        table = ((System.Resources.ResourceSet)(this)).Table;
                        table.Add("- Explore Route -", "- Vonalbejárás -");
                        table.Add("load error:", "betöltési hiba:");
                        table.Add("unnamed:", "névtelen:");
                        table.Add("missing:", "hiányzik:");
                        table.Add("Activity \'{0}\' is excluded.", "\'{0}\' szolgálat kizárva.");
                        table.Add("- Any Locomotive -", "- Bármelyik jármű -");
                        table.Add("Locomotive \'{0}\' is excluded.", "\'{0}\' jármű kizárva.");
                        this.TableInitialized = true;
                    }
                }
            }
        }
        
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable table = new System.Collections.Hashtable();
            return table;
        }
    }
}
