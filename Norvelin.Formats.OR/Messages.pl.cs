/*
 * Fills a gettext resource set's lookup table lazily and once with one translated message; it has
 * no plural forms.
 */
namespace Norvelin.Formats.OR {
		public class __UESCAPED__Norvelin_u002eFormats_u002eOR_pl : GNU.Gettext.GettextResourceSet {
			
			public __UESCAPED__Norvelin_u002eFormats_u002eOR_pl() {
			}
			
			protected override void ReadResources() {
       
         if (!TableInitialized) {
            lock(this) {
               // Rechecked under the lock so a waiting thread cannot Add the duplicate key, which
               // would throw.
               if (!TableInitialized) {
                  if (Table == null) {
                     Table = new System.Collections.Hashtable();
                  }
                  var Table_local = Table;
                  Table_local.Add("Start time: {0}", "Czas rozpocz\u0119cia: {0}");
                  TableInitialized = true;
               }
            }
         }
      }
			
			
			/// <summary>
			/// Returns a new empty table each call.
			/// </summary>
			public static System.Collections.Hashtable GetMsgidPluralTable() {
				System.Collections.Hashtable msgidPluralTable = new System.Collections.Hashtable();
				return msgidPluralTable;
			}
			
		}
	}
