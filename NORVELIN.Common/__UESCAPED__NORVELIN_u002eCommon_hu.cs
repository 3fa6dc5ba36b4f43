/*
 * Builds a gettext resource set that maps unit abbreviations to translated strings. ReadResources
 * fills the inherited Table once, under a lock with a double-checked TableInitialized flag. The
 * class also supplies a two-form plural rule and an empty plural-msgid table.
 */
namespace NORVELIN.Common {
    using System.Collections;
    
    
    public class __UESCAPED__NORVELIN_u002eCommon_hu : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__NORVELIN_u002eCommon_hu() {
        }
        
        public override string PluralForms {
            get {
                // Picks form 0 when n is 1 and form 1 otherwise, so n=3 gives index 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                System.Collections.Hashtable _table;
                global::NORVELIN.Common.__UESCAPED__NORVELIN_u002eCommon_hu _modifiableThis;
                System.Threading.Monitor.Enter(_modifiableThis = this);
                try {
                    // The second check inside the lock stops a racing thread from re-adding keys,
                    // which Hashtable.Add rejects with an exception.
                    if ((TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new System.Collections.Hashtable();
                        }
                        _table = this.Table;
                        _table.Add("m", "m");
                        _table.Add("km", "km");
                        _table.Add("mi", "mf");
                        _table.Add("yd", "yard");
                        _table.Add("km/h", "km/h");
                        _table.Add("mph", "mf/ó");
                        _table.Add("kPa", "kPa");
                        _table.Add("bar", "bar");
                        _table.Add("psi", "psi");
                        _table.Add("inHg", "inHg");
                        _table.Add("kgf/cm^2", "kp/cm^2");
                        // Set only after every entry is added, so no thread treats a partly filled
                        // table as ready.
                        TableInitialized = true;
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(_modifiableThis);
                }
            }
        }
        
        public static Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable _msgidPluralTable;
            // Returns a new empty table on each call.
            _msgidPluralTable = new System.Collections.Hashtable();
            return _msgidPluralTable;
        }
    }
}
