namespace Updater {
    public class Updater_hu : global::GNU.Gettext.GettextResourceSet {
        public Updater_hu() {
        }
        
        /// <summary>
        /// Expression for Hungarian plural selection: index 0 only when n is 1, so n=0 or n=5 picks
        /// index 1.
        /// </summary>
        public override string PluralForms {
            get {
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                lock (this) {
                    // Checked again inside the lock because another thread may have filled the
                    // table while this one waited; a second Add of the same key would throw.
                    if ((TableInitialized == false)) {
                        if ((base.Table == null)) {
                            base.Table = new System.Collections.Hashtable();
                        }
                        System.Collections.Hashtable temp = base.Table;
                        temp.Add("Open Rails Updater", "Open Rails frissítő");
                        TableInitialized = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns a new, empty table on each call, so no message has a plural msgid here.
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable temp = new System.Collections.Hashtable();
            return temp;
        }
    }
}
