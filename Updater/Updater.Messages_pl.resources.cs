/*
 * Supplies Polish translations for gettext lookups by filling the inherited Table once, under a
 * lock, with msgid-to-translation pairs. Here it holds one entry, and the plural table is empty.
 */
using System.Collections;
using System.Resources;

namespace Updater {
    /// <summary>
    /// ResourceSet subclass for Polish (pl)
    /// </summary>
    public class Updater_pl : GNU.Gettext.GettextResourceSet {
        #region Constructors

        public Updater_pl() {
        }
        #endregion

        #region Override implementation of ResourceSet

        protected override void ReadResources() {
            if (!TableInitialized) {
                    lock (this) {
                        // The second check stops a thread that waited on the lock from adding the
                        // entry again, since Hashtable.Add throws on a duplicate key.
                        if (!TableInitialized) {
                                if (Table == null) {
                                    Table = new Hashtable();
                                }
                                Hashtable table = Table;
            table.Add(@"Open Rails Updater", @"Aktualizator");
            // Note: This must happen after having filled this.Table.
            TableInitialized = true;
                        }
                    }
            }
        }
        #endregion

        #region Public static methods

        /// <summary>
        /// Builds a new empty table on each call, so no msgid has plural forms.
        /// </summary>
        public static Hashtable GetMsgidPluralTable() {
            Hashtable p2t = new Hashtable();
            return p2t;
        }
        #endregion

    }
}
