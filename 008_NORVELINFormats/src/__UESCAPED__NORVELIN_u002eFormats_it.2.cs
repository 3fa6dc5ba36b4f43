namespace NORVELIN.Formats {

    public class __UESCAPED__NORVELIN_u002eFormats_it
        : GNU.Gettext.GettextResourceSet {

        #region Public Constructors
        public  __UESCAPED__NORVELIN_u002eFormats_it()
         {
        }
        #endregion

        #region Public Properties
        public override string PluralForms {
            get {
                // Two plural forms: index 0 when n is exactly 1, index 1 otherwise, so 0 and 2
                // both take the plural form.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        #endregion

        #region Protected Methods
        protected override void ReadResources ()  {
            // Double-checked lock: the outer test skips locking once loaded, the inner test stops
            // a second thread re-adding keys, which Hashtable.Add would reject as duplicates.
            if (!TableInitialized) {
                lock (this) {
                    if (!TableInitialized) {
                        if (Table==null)
                            Table = new System.Collections.Hashtable();
                        System.Collections.Hashtable  table = this.Table;
table.Add("Start time: {0}", "Orario di partenza: {0}");
                        // Set only after the entry is added, so readers never see a half-filled
                        // table marked ready.
                        TableInitialized = true;
                    }
                }
            }
        }
        #endregion
        #region Public Static Methods
        public static System.Collections.Hashtable GetMsgidPluralTable () {
            System.Collections.Hashtable  Table = new System.Collections.Hashtable();
            return Table;
        }
        #endregion

    }

}
