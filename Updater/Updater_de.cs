/*
 * Supplies a German message table for the updater, filled once on demand with one entry, plus a
 * two-form plural rule and an empty plural table.
 */
using System.Collections;
using GNU.Gettext;

namespace Updater
{
    public class Updater_de : GettextResourceSet
    {
        protected override void ReadResources()
        {
            if (!TableInitialized)
            {
                lock (this)
                {
                    // Rechecked under the lock so a second thread cannot Add the same key again,
                    // which Hashtable.Add rejects as a duplicate.
                    if (!TableInitialized)
                    {
                        if (Table == null)
                            Table = new Hashtable();

                        Hashtable t = Table;
                        t.Add("Open Rails Updater", "Open Rails Updater");

                        TableInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// n = 1 selects form 0; any other n selects form 1.
        /// </summary>
        public override string PluralForms { get { return "nplurals=2; plural=(n != 1);"; } }
        public static Hashtable GetMsgidPluralTable()
        {
            Hashtable t = new Hashtable();
            return t;
        }
    }
}
