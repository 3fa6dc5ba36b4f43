/*
 * Spanish gettext catalog for menu strings: ReadResources fills the shared Table once with
 * English-to-Spanish pairs, and PluralForms supplies a two-form plural rule.
 */
namespace NORVELIN.Menu {
public class __UESCAPED__NORVELIN_u002eMenu_es : global::GNU.Gettext.GettextResourceSet
{
  public __UESCAPED__NORVELIN_u002eMenu_es ()
    {
      }

  /// <summary>
  /// Count 1 selects form 0; any other count, including 0, selects form 1.
  /// </summary>
  public override string PluralForms {
    get { return "nplurals=2; plural=(n != 1);"; }
  }

  protected override void ReadResources ()
    {
        if (!TableInitialized) {
          global::System.Collections.Hashtable table;
          lock (this) {
            // Rechecked under the lock so a racing thread cannot repeat the Add calls, which throw
            // on duplicate keys.
            if (!TableInitialized) {
              if (Table == null)
                Table = new global::System.Collections.Hashtable ();
              table = Table;
table.Add ("- Explore Route -", "-Explorar ruta-");
table.Add ("load error:", "Error al cargar:");
table.Add ("unnamed:", "Sin nombre:");
table.Add ("missing:", "No encontrado:");
table.Add ("Activity '{0}' is excluded.", "La actividad '{0}' está excluida.");
table.Add ("- Any Locomotive -", "-Cualquier locomotora-");
table.Add ("Locomotive '{0}' is excluded.", "La locomotora '{0}' está excluida.");
              TableInitialized = true;
            }
          }
        }
      }

  public static global::System.Collections.Hashtable GetMsgidPluralTable ()
    {
      // Always empty: no entry has a plural form.
      global::System.Collections.Hashtable msgidPluralTable = new global::System.Collections.Hashtable ();
      return msgidPluralTable;
    }
  }
}
