/*
 * Supplies Hungarian translations for a gettext resource set: ReadResources fills a Hashtable with
 * two message pairs once, under a lock, and PluralForms gives the two-form plural rule.
 */
namespace Norvelin.Formats.OR {
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_hu : global::GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_hu() {
        }
        
        public override string PluralForms {
            get {
                // Index 0 is used when n is 1 and index 1 otherwise; for example, n = 0 yields 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            global::System.Collections.Hashtable table;
            bool lockTaken = false;
            global::Norvelin.Formats.OR.__UESCAPED__Norvelin_u002eFormats_u002eOR_hu _lockObject = default(global::Norvelin.Formats.OR.__UESCAPED__Norvelin_u002eFormats_u002eOR_hu);
            // Checked outside and inside the lock, so later calls skip locking and concurrent
            // first calls fill the table only once.
            if ((this.TableInitialized == false)) {
                try {
                    global::System.Threading.Monitor.Enter(_lockObject = this, ref lockTaken);
                    if ((this.TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new global::System.Collections.Hashtable();
                        }
                        table = this.Table;
                        // Hashtable.Add throws on a duplicate key, so the inner check keeps a
                        // second fill from failing.
                        table.Add("Selected train: {0}", "Kiválasztott vonat: {0}");
                        table.Add("Start time: {0}", "Indulási idő: {0}");
                        this.TableInitialized = true;
                    }
                }
                finally {
                    if (lockTaken) {
                        global::System.Threading.Monitor.Exit(_lockObject);
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds a new empty table on each call, so no message here has plural variants.
        /// </summary>
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable htable = new global::System.Collections.Hashtable();
            return htable;
        }
    }
}
