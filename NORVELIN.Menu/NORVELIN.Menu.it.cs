/*
 * Supplies Italian translations of menu strings through GNU Gettext's resource-set mechanism.
 * ReadResources fills the table once, under a double-checked lock on the instance, and a later
 * lookup can then find each entry. PluralForms gives a two-form rule, and GetMsgidPluralTable
 * returns an empty table, so no plural entries are defined.
 */
using GNU.Gettext;

namespace NORVELIN.Menu
{
  public class __UESCAPED__NORVELIN_u002eMenu_it : GettextResourceSet
  {
    public __UESCAPED__NORVELIN_u002eMenu_it()
    {
    }

    public override string PluralForms
    {
      get
      {
        // For n = 1 this selects form 0, the singular; for n = 0 or 2 it selects form 1.
        return "nplurals=2; plural=(n != 1);";
      }
    }

    protected override void ReadResources()
    {
      if (! this.TableInitialized)
      {
        lock (this)
        {
          // Checked again inside the lock, since another thread may have filled the table while
          // this one waited.
          if (! this.TableInitialized)
          {
            if (this.Table == null)
              this.Table = new System.Collections.Hashtable();

            System.Collections.Hashtable __FullResTable__ = this.Table;

            // Hashtable.Add throws on a repeated key, so each source string may appear only once.
            __FullResTable__.Add("- Explore Route -", "- Esplorazione scenario -");
            __FullResTable__.Add("+ Explore in Activity Mode +", "+ Esplorazione in modalità Activity +");
            __FullResTable__.Add("Not same route:", "Non è lo stesso scenario");
            __FullResTable__.Add("load error:", "errore caricamento:");
            __FullResTable__.Add("unnamed:", "senza nome:");
            __FullResTable__.Add("missing:", "mancante:");
            // The {0} placeholder is kept in the translation so the same argument is still
            // substituted.
            __FullResTable__.Add("Activity '{0}' is excluded.", "Activity '{0}' è esclusa.");
            __FullResTable__.Add("- Any Locomotive -", "- Tutte le locomotive -");
            __FullResTable__.Add("Locomotive '{0}' is excluded.", "Locomotiva '{0}' è esclusa.");
            __FullResTable__.Add("Start at: {0}", "Partenza da: {0}");
            __FullResTable__.Add("Heading to: {0}", "Diretto a: {0}");
            // Set last, so a true flag means every entry was added.
            this.TableInitialized = true;
          }
        }
      }
    }

    public static System.Collections.Hashtable GetMsgidPluralTable()
    {
      System.Collections.Hashtable __Hashtable__ = new System.Collections.Hashtable();
  
      return __Hashtable__;
    }

  }
}
