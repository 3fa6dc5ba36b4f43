/*
 * Supplies an Italian translation table with a two-form plural rule; ReadResources fills the
 * inherited Table once under a lock, and GetMsgidPluralTable reports no plural messages.
 */
using System.Collections;
using System.Resources;
using GNU.Gettext;

namespace Norvelin.Formats.OR {
	public class __UESCAPED__Norvelin_u002eFormats_u002eOR_it : GettextResourceSet
	{
		public __UESCAPED__Norvelin_u002eFormats_u002eOR_it ()
		{
		}
		public override string PluralForms {
			get {
				// n=1 picks form 0; any other count, including 0, picks form 1.
				return "nplurals=2; plural=(n != 1);";
			}
		}
		protected override void ReadResources ()
		{
			Hashtable table = this.Table;

			if (this.TableInitialized)
				return;
		
			lock (this) {
				// Rechecked inside the lock so a second thread cannot repeat Add, which throws on
				// a duplicate key.
				if (!this.TableInitialized) {
					if (Table == null)
						Table = new Hashtable ();
	
					table = this.Table;
 					table.Add ("Start time: {0}", "Orario di partenza: {0}");
					this.TableInitialized = true;
				}
			}
		}

		public static Hashtable GetMsgidPluralTable()
		{
			Hashtable htmIdPlurals = new Hashtable ();
			// Always a new, empty table.
			return htmIdPlurals;
		}
	}
}
