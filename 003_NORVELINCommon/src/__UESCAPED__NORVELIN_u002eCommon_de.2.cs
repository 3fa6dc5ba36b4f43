namespace NORVELIN.Common {
    
    #line hidden
    #pragma warning disable 1591
    
    public class __UESCAPED__NORVELIN_u002eCommon_de : GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__NORVELIN_u002eCommon_de() {
        }
        public override string PluralForms {
            get {
                // Two forms: singular only when n is exactly 1, so 0 and 2 both take the plural.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            // The unlocked check skips taking the lock once the table is filled; the second check
            // inside the lock stops a thread that waited from adding the same keys again, which
            // Hashtable.Add would reject with an exception.
            if ((TableInitialized == false)) {
                System.Collections.Hashtable Table;
                System.Threading.Monitor.Enter(this);
                try {
                    if ((TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new System.Collections.Hashtable();
                        }
                        Table = this.Table;
                        Table.Add("m", "m");
                        Table.Add("km", "km");
                        Table.Add("mi", "mi");
                        Table.Add("yd", "Yard");
                        Table.Add("km/h", "km/h");
                        Table.Add("mph", "mph");
                        Table.Add("kPa", "kPa");
                        Table.Add("bar", "Bar");
                        Table.Add("psi", "psi");
                        Table.Add("inHg", "inHg");
                        Table.Add("kgf/cm^2", "kgf/cm^2");
                        // Set only after every entry is added, so readers never see a half-filled
                        // table as ready.
                        TableInitialized = true;
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// No entry here has a plural form, so the table is always empty.
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable Res = new System.Collections.Hashtable();
            return Res;
        }
    }
}
