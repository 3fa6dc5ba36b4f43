/*
 * Holds Spanish translations for gettext lookups: ReadResources fills the shared Table once with
 * source-to-Spanish string pairs, and PluralForms gives the rule for choosing plural variants.
 */
using System;
using System.Collections;
using System.Resources;
using GNU.Gettext;
#pragma warning disable 0414
namespace Norvelin.Formats.OR {
  public class __UESCAPED__Norvelin_u002eFormats_u002eOR_es: GettextResourceSet {
    public __UESCAPED__Norvelin_u002eFormats_u002eOR_es(): base() {}
    public override String PluralForms {
      get {
        // Index 0 is used for n = 1 and index 1 for anything else, so n = 0 or n = 2 selects index
        // 1.
        return "nplurals=2; plural=(n != 1);";
      }
    }

    protected override void ReadResources() {
      if (!TableInitialized) {
        lock (this) {
          // This second check stops a thread that waited on the lock from adding the same key
          // again, which Hashtable.Add would reject with an exception.
          if (!TableInitialized) {
            if (Table == null)
              Table = new Hashtable();
            Hashtable t = Table;
            t.Add("Start time: {0}", "Hora inicio: {0}");
            TableInitialized = true;
          }
        }
      }
    }

    /// <summary>
    /// Returns an empty table because no entry here has a plural form.
    /// </summary>
    static public Hashtable GetMsgidPluralTable() {
      Hashtable t = new Hashtable();
      return t;
    }
  }
}
