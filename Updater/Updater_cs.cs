/*
 * Supplies a translation resource set with a two-form plural rule and one message pair, loaded
 * lazily into a shared hashtable on first read.
 */
using System.Collections;

namespace Updater
{
    public class Updater_cs : GNU.Gettext.GettextResourceSet
    {
        public Updater_cs()
            : base()
        {
        }

        public override string PluralForms
        {
            get
            {
                // Chooses form 0 for n of 0 or 1 and form 1 above that, so n=2 gives 1.
                return "nplurals=2; plural=(n > 1);";
            }
        }

        protected override void ReadResources()
        {
            if (!TableInitialized)
            {
                lock (this)
                {
                    // Re-checked under the lock so a thread that waited does not add again;
                    // Hashtable.Add throws on a duplicate key.
                    if (!TableInitialized)
                    {
                        if (Table == null)
                            Table = new Hashtable();
                        Hashtable table = Table;
                        table.Add("Open Rails Updater", "Open Rails Aktualizace");
                        TableInitialized = true;
                    }
                }
            }
        }

        public static Hashtable GetMsgidPluralTable()
        {
            // Has no plural entries, so it returns an empty table.
            Hashtable table = new Hashtable();
            return table;
        }
    }
}
