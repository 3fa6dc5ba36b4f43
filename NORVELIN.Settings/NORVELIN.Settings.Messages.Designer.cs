namespace NORVELIN.Settings {
    
    
    public class __UESCAPED__NORVELIN_u002eSettings_de : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__NORVELIN_u002eSettings_de() {
        }
        
        public override string PluralForms {
            get {
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            global::System.Collections.Hashtable Table;
            if ((this.TableInitialized == false)) {
                lock (this) {
                    if ((this.TableInitialized == false)) {
                        if ((base.Table == null)) {
                            base.Table = new global::System.Collections.Hashtable();
                        }
						Table = base.Table;
                        Table.Add("{0} requires and is modified by Shift", "{0} benötigt und wird durch SHIFT (Umschalttaste) geändert");
                        Table.Add("{0} requires and is modified by Control", "{0} benötigt und wird durch CTRL (STRG) geändert");
                        Table.Add("{0} requires and is modified by Alt", "{0} benötigt und wird durch ALT geändert");
                        Table.Add("{0} and {1} both match {2}", "{0} und {1} liegen beide auf {2}.");
                        this.TableInitialized = true;
                    }
                }
            }
        }
        
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable Table = new global::System.Collections.Hashtable();
            return Table;
        }
    }
}
