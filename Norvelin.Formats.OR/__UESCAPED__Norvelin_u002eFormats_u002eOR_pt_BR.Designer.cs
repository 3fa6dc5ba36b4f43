#pragma warning disable 1591

namespace Norvelin.Formats.OR {
    
    
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_pt_BR : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_pt_BR() {
        }

        public override string PluralForms {
          get { return "nplurals=2; plural=(n > 1);"; }
        }
        
        protected override void ReadResources() {
            if ((base.TableInitialized == false)) {
                System.Collections.Hashtable temp;
                System.Threading.Monitor.Enter(this);
                try {
                    if ((base.TableInitialized == false)) {
                        if ((base.Table == null)) {
                            base.Table = new System.Collections.Hashtable();
                        }
                        temp = base.Table;
                        temp.Add("Start time: {0}", "Horário de início: {0}");
                        base.TableInitialized = true;
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable temp = new System.Collections.Hashtable();
            return temp;
        }
    }
}

#pragma warning restore 1591
