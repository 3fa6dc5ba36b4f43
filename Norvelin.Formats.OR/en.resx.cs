namespace Norvelin.Formats.OR {
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_zh_CN : GNU.Gettext.GettextResourceSet {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_zh_CN() {
        }
        public override string PluralForms {
            get {
                // Gettext plural header with one plural form, so every count maps to translation
                // index 0.
                return "nplurals=1; plural=0;";
            }
        }
        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the table is filled, and the
        /// inner test stops a second thread from adding the same key again, which Hashtable.Add
        /// would reject with an exception.
        /// </summary>
        protected override void ReadResources() {
            if (!TableInitialized) {
                lock(this) {
                    if (!TableInitialized) {
                        // A table that already exists is kept and filled.
                        if (Table == null) {
                            Table = new System.Collections.Hashtable();
                        }
                        System.Collections.Hashtable _Resources = Table;
                        // Keeps the {0} placeholder so formatting still works.
                        _Resources.Add("Start time: {0}", "开始时间: {0}");
                        TableInitialized = true;
                    }        
                }
            }
        }
        /// <summary>
        /// Returns a new, empty table on each call.
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable _MsgidPluralTable = new System.Collections.Hashtable();
            return _MsgidPluralTable;
        }
    }
}
