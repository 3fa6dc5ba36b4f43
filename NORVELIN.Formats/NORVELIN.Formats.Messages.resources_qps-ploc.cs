/*
 * Lazily fills a gettext resource set with one translated format string, declares a two-form
 * plural rule and returns an empty plural-message table.
 */
namespace NORVELIN.Formats {
    public class __UESCAPED__NORVELIN_u002eFormats_qps_ploc : GNU.Gettext.GettextResourceSet { 
      public __UESCAPED__NORVELIN_u002eFormats_qps_ploc() {
      }
      
      public override string PluralForms {
        get {
          // A count of 1 picks form 0, and any other count, including 0, picks form 1.
          return "nplurals=2; plural=(n != 1);";
        }
      }
  
      protected override void ReadResources() {
        if (!TableInitialized) {
          lock (this) {
            // Rechecked under the lock so that a waiting thread doesn't Add the key twice, which
            // Hashtable rejects.
            if (!TableInitialized) {
              if (Table == null)
                Table = new System.Collections.Hashtable();
              Table.Add("Start time: {0}", "[§ƭářƭ ƭï₥è: {0} !!!]");
              TableInitialized = true;
            }
          }
        }
      }
  
      public static System.Collections.Hashtable GetMsgidPluralTable() {
        System.Collections.Hashtable msgidPluralTable = new System.Collections.Hashtable();
        return msgidPluralTable;
      }
    }
}
