/*
 * Supplies a gettext translation table, adding one translated string to a shared hashtable the
 * first time resources are read.
 */
namespace Updater {
	using System.Collections;
	using System.Resources;

	public class Updater_pl : GNU.Gettext.GettextResourceSet {
		public Updater_pl() {
			
		}
		protected override void ReadResources() {
			if(!TableInitialized) {
				lock(this) {
					// Checked again inside the lock so concurrent first readers add the entry only
					// once, since a repeated Add of the same key would throw.
					if(!TableInitialized) {
						if((Table == null)) {
							Table = new Hashtable();
						}
						Hashtable table = this.Table;
						table.Add("Open Rails Updater", "Aktualizator");
						TableInitialized = true;
					}
				}
			}
		}
		public static Hashtable GetMsgidPluralTable() {
			Hashtable Table = new Hashtable();
			// No plural entries are defined, so callers always get an empty table.
			return Table;
		}
	}
}
