/*
 * Supplies German translations for two format strings as a gettext resource set, filling its
 * lookup table once on first read.
 */
using GNU.Gettext;
using System.Resources;

namespace NORVELIN.Formats {
   public class __UESCAPED__NORVELIN_u002eFormats_de : GettextResourceSet {

      public __UESCAPED__NORVELIN_u002eFormats_de ()
      {
      }

      public override string PluralForms {
         get {
            // A count of 1 selects form 0; every other count, including 0, selects form 1.
            return "nplurals=2; plural=(n != 1);";
         }
      }

      protected override void ReadResources ()
      {
	 if (!TableInitialized) {
	    lock (this) {
	       // Rechecked under the lock because Hashtable.Add throws on keys that a thread which
	       // waited would add a second time.
	       if (!TableInitialized) {
		  if (Table == null)
		     Table = new System.Collections.Hashtable ();
	     System.Collections.Hashtable t = Table;
	     
	     t.Add ("Selected train: {0}", "Ausgewählter Zug: {0}");
	     t.Add ("Start time: {0}", "Startzeit: {0}");
	     TableInitialized = true;
	       }
	    }
	 }
      }

      public static System.Collections.Hashtable GetMsgidPluralTable ()
      {
	 // No message here has a plural form, so the table stays empty.
	 System.Collections.Hashtable t = new System.Collections.Hashtable ();
	 return t;
      }
   }
}
