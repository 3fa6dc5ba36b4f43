/*
 * Supplies French translations for gettext: ReadResources fills the base Table once, under a lock
 * on this instance, with one message; PluralForms gives the French plural rule;
 * GetMsgidPluralTable returns a new empty table on each call.
 */
namespace Norvelin.Formats.OR {
    
    
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_fr : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_fr() : 
                base() {
        }
        
        public override string PluralForms {
            get {
                // The rule n > 1 picks form 0 for n = 0 or 1 and form 1 from 2 up, so n = 5 gives
                // form 1.
                return "nplurals=2; plural=(n > 1);";
            }
        }
        
        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                global::System.Collections.Hashtable _stringtable;
                global::Norvelin.Formats.OR.__UESCAPED__Norvelin_u002eFormats_u002eOR_fr _ressettostringtableLock;
                global::System.Threading.Monitor.Enter(_ressettostringtableLock = this);
                try {
                    // This is checked again inside the lock so that a thread that waited here does
                    // not add the entry a second time, because Hashtable.Add throws on a duplicate
                    // key.
                    if ((TableInitialized == false)) {
                        if ((base.Table == null)) {
                            base.Table = new global::System.Collections.Hashtable();
                        }
                        _stringtable = base.Table;
                        _stringtable.Add("Start time: {0}", "Heure de début : {0}");
                        TableInitialized = true;
                    }
                }
                finally {
                    global::System.Threading.Monitor.Exit(_ressettostringtableLock);
                }
            }
        }
        
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable _ressettingmsgtableobjLst = new global::System.Collections.Hashtable();
            return _ressettingmsgtableobjLst;
        }
    }
}
