namespace Norvelin.Formats.OR {
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_pl : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_pl() {
        }

        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                lock (this) {
                    if ((TableInitialized == false)) {
                        if ((Table == null)) {
                            Table = new System.Collections.Hashtable();
                        }
                        System.Collections.Hashtable tt = Table;
                        tt.Add("Start time: {0}", "Czas rozpoczęcia: {0}");
                        TableInitialized = true;
                    }
                }
            }
        }

        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable htmp = new System.Collections.Hashtable();
            return htmp;
        }
    }
}
