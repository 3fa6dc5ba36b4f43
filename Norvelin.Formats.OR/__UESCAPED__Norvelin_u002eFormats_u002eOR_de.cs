/*
 * Provides a gettext resource set with a German translation for one message, loaded into its table
 * once on first read, and a two-form plural rule.
 */
namespace Norvelin.Formats.OR {
    using GNU.Gettext;
    using System.Collections;
    using System.Threading;
    
    
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_de : GettextResourceSet {
        
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_de() {
        }
        
        public override string PluralForms {
            get {
                // Form 0 when n is 1, form 1 otherwise, so n = 0 or 2 picks form 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            if ((this.TableInitialized == false)) {
                try {
                    Monitor.Enter((this));
                    // Rechecked under the lock so a waiting thread does not repeat Add, which
                    // throws on a duplicate key.
                    if ((this.TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new Hashtable();
                        }
                        Hashtable table = this.Table;
                        table.Add("Start time: {0}", "Startzeit: {0}");
                        this.TableInitialized = true;
                    }
                }
                finally {
                    Monitor.Exit((this));
                }
            }
        }
        
        public static Hashtable GetMsgidPluralTable() {
            Hashtable table = new Hashtable();
            // A new empty table each call.
            return table;
        }
    }
}
