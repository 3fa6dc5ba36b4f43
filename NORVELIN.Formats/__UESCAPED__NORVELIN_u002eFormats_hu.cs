/*
 * Supplies Hungarian translations of two formatted messages as a gettext resource set, filling its
 * table lazily under a lock.
 */
namespace NORVELIN.Formats{
	public class __UESCAPED__NORVELIN_u002eFormats_hu:GNU.Gettext.GettextResourceSet {

		public __UESCAPED__NORVELIN_u002eFormats_hu() {
		}

		public override string PluralForms {
			get {
				// Singular only when n is 1; n = 0 or 5 selects plural index 1.
				return "nplurals=2; plural=(n != 1);";
			}

		}

		protected override void ReadResources() {
			if (!TableInitialized) {
				lock(this) {
					// Rechecked inside the lock so a thread that waited does not re-add keys,
					// which Hashtable.Add would reject.
					if (!TableInitialized) {
						if (Table == null)
							Table = new System.Collections.Hashtable();
						System.Collections.Hashtable t = Table;
						t.Add((object)"Selected train: {0}", (object)"Kiválasztott vonat: {0}");
						t.Add((object)"Start time: {0}", (object)"Indulási idő: {0}");

						TableInitialized = true;
					}
				}
			}
		}

		public static System.Collections.Hashtable GetMsgidPluralTable() {
			System.Collections.Hashtable t = new System.Collections.Hashtable();

			// Empty, since neither message here has plural forms.
			return t;
		}
	}
}
