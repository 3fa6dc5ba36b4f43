namespace Norvelin.Formats.OR {
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_pt_PT : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_pt_PT() {
        }
        public override string PluralForms {
            get {
                // With this rule, n equal to 1 selects plural form 0 and every other count selects
                // form 1, so n=0 gives form 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        protected override void ReadResources() {
            // The outer check skips the lock once loading is done. The inner check stops a thread
            // that waited on the lock from adding the same key again, which Hashtable.Add rejects
            // with an exception.
            if ((TableInitialized == false)) {
                System.Collections.Hashtable TheTable;
                lock (this) {
                    if ((TableInitialized == false)) {
                        if ((Table == null)) {
                            Table = new System.Collections.Hashtable();
                        }
                        TheTable = this.Table;
                        TheTable.Add("Start time: {0}", "Hora de início: {0}");
                        TableInitialized = true;
                    }
                }
            }
        }
        /// <summary>
        /// Each call returns a new, empty table.
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable Table = new System.Collections.Hashtable();
            return Table;
        }
    }
}
