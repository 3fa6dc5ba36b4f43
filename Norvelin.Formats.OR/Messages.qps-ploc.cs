/*
 * Supplies a fixed gettext translation table that is filled lazily on first read and holds one
 * message id with its translated string. Plural selection uses a two-form rule, and the plural
 * lookup table is always empty.
 */
namespace Norvelin.Formats.OR
{
	using global::System;
	
	public class __UESCAPED__Norvelin_u002eFormats_u002eOR_qps_ploc : GNU.Gettext.GettextResourceSet {
		
		public __UESCAPED__Norvelin_u002eFormats_u002eOR_qps_ploc() {
		}
		
		public override string PluralForms {
			get {
				// A count of 1 selects form 0, and any other count, including 0, selects form 1.
				return "nplurals=2; plural=(n != 1);";
			}
		}
		
		protected override void ReadResources() {
			if ((this.TableInitialized == false)) {
				global::System.Collections.Hashtable Loc_Table;
				lock(this) {
					// The second check under the lock stops two threads that both saw false from
					// adding the same key twice, which Hashtable.Add rejects with an exception.
					if ((this.TableInitialized == false)) {
						if ((this.Table == null)) {
							this.Table = new global::System.Collections.Hashtable();
						}
						Loc_Table = this.Table;
						Loc_Table.Add("Start time: {0}", "[§ƭářƭ ƭï₥è: {0} !!!]");
						// This is set only after Add succeeds, so if Add throws, the flag stays
						// false.
						this.TableInitialized = true;
					}
				}
			}
		}
		
		public static global::System.Collections.Hashtable GetMsgidPluralTable() {
			// Each call returns a new, empty table.
			global::System.Collections.Hashtable Loc_Table = new global::System.Collections.Hashtable();
			return Loc_Table;
		}
	}
}
