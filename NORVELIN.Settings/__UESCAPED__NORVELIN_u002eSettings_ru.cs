/*
 * Supplies Russian translations for four keyboard-modifier messages as a gettext resource set. It
 * fills its lookup table once, under a lock, on first read, and gives the Russian plural-selection
 * rule.
 */
namespace NORVELIN.Settings
{
    using System.Collections;
    using GNU.Gettext;

    public class __UESCAPED__NORVELIN_u002eSettings_ru : GettextResourceSet
    {
        public __UESCAPED__NORVELIN_u002eSettings_ru()
            : base()
        {
        }

        public override string PluralForms
        {
            get
            {
                // Form 0 covers 1, 21 and 101 but not 11; form 1 covers 2–4 and 22–24 but not
                // 12–14; form 2 covers the rest. For n=12, 12%10=2 but 12%100=12, so it gets form
                // 2.
                return ("nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);");
            }
        }

        protected override void ReadResources()
        {
            if (!(this.TableInitialized))
            {
                lock (this)
                {
                    // Rechecked inside the lock so a thread that waited does not Add the same keys
                    // again, which Hashtable.Add rejects.
                    if (!(this.TableInitialized))
                    {
                        if ((this.Table == null))
                        {
                            this.Table = new Hashtable();
                        }
                        System.Collections.Hashtable resources = this.Table;
                        resources.Add("{0} requires and is modified by Shift", "для модификации {0} нужен Shift");
                        resources.Add("{0} requires and is modified by Control", "для модификации {0} нужен Control");
                        resources.Add("{0} requires and is modified by Alt", "для модификации {0} нужен Alt");
                        resources.Add("{0} and {1} both match {2}", "{2} одновременно назначено для {0} и {1}");
                        // Set only after every Add, so the unlocked check never skips filling a
                        // half-built table.
                        this.TableInitialized = true;
                    }
                }
            }
        }

        public static Hashtable GetMsgidPluralTable()
        {
            // A new, empty table on every call.
            System.Collections.Hashtable resources = new Hashtable();
            return resources;
        }
    }
}
