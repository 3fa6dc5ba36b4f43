/*
 * Supplies a Danish message catalog to the gettext resource set base. ReadResources fills the
 * inherited Table with two translated format strings under a lock, and PluralForms gives the rule
 * for picking plural variants.
 */
namespace Norvelin.Formats.OR {
    using System.Collections;
    using System.Resources;
    using System.Threading;


    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_da : GNU.Gettext.GettextResourceSet {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_da() {
        }
      
        public override string PluralForms {
            get {
                // Two forms: n == 1 selects index 0, and any other count, including 0, selects
                // index 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        protected override void ReadResources() {
            Hashtable Table;
            bool __gettext_lockTaken = false;
            __UESCAPED__Norvelin_u002eFormats_u002eOR_da __gettext_forLock = this;
            // We optimize thread synchronization away if we already have loaded all messages
            if (!this.TableInitialized) {
                try {
                    Monitor.Enter(__gettext_forLock, ref __gettext_lockTaken);
                    // Checked again after taking the lock, since another thread may have filled
                    // the table in between; Table.Add would throw on the duplicate keys.
                    if (!this.TableInitialized) {
                        if (this.Table == null)
                            this.Table = new Hashtable();
                        Table = this.Table;
                        Table.Add("Selected train: {0}", "Valgt tog: {0}");
                        Table.Add("Start time: {0}", "Start tid: {0}");
                        // Set only after both entries exist, so the unlocked check skips work only
                        // once the table is complete.
                        this.TableInitialized = true;
                    }
                }
                finally {
                    if (__gettext_lockTaken)
                        Monitor.Exit(__gettext_forLock);
                }
            }
        }
    
      /// <summary>
      /// Returns a new empty table on each call, since no entry here has a plural form.
      /// </summary>
      public static Hashtable GetMsgidPluralTable() {
            Hashtable CatalogGetStringPluralTable = new Hashtable();
            return CatalogGetStringPluralTable;
        }
    }
}
