/*
 * Supplies Spanish strings for the updater as a gettext resource set: one singular translation, a
 * two-form plural rule and an empty plural table.
 */
namespace Updater {
    using GNU.Gettext;
    using System.Collections;
    public class Updater_es : GettextResourceSet {
        public Updater_es() {
        }
        public override string PluralForms {
            get {
                // Form 0 is used only for n = 1; n = 0 or 5 selects form 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        protected override void ReadResources() {
            if ((TableInitialized == false)) {
                lock (this) {
                    // Rechecked under the lock so the table is filled once, since a repeated
                    // Hashtable.Add of the same key throws.
                    if ((TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new Hashtable();
                        }
                        Hashtable Table = this.Table;
                        Table.Add("Open Rails Updater", "Actualizando Open Rails");
                        TableInitialized = true;
                    }
                }
            }
        }
        public static Hashtable GetMsgidPluralTable() {
            Hashtable Table = new Hashtable();
            return Table;
        }
    }
}
