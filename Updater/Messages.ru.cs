/*
 * Supplies Russian translations for the updater through the Gettext resource-set base class: a
 * msgid-to-translation table filled once, plus the rule that picks among three plural forms.
 */
namespace Updater {
    using System.Collections;
    using System.Resources;
	using GNU.Gettext;
    
    public class Updater_ru : GettextResourceSet {
        
        public Updater_ru() {

        }
        
        public override string PluralForms {
            get {
                // Picks form 0, 1 or 2 from n. For example, 21 gives 0, 3 gives 1, and 12 gives 2,
                // because 12 falls within the excluded 12–14 range.
                return "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);";
            }
        }
        
        protected override void ReadResources() {
            System.Collections.Hashtable table;
            if ((this.TableInitialized == false)) {
                // Flag is rechecked under the lock so concurrent callers cannot both fill the
                // table; Hashtable.Add throws on a duplicate key.
                lock (this) {
                    if ((this.TableInitialized == false)) {
                        if ((this.Table == null)) {
                            this.Table = new System.Collections.Hashtable();
                        }
						table = this.Table;
		                        table.Add("Open Rails Updater", "Установщик обновлений OR");
                        this.TableInitialized = true;
                    }
                }
            }
        }
        
		public static Hashtable GetMsgidPluralTable() {
			// No plural msgids are defined, so the table stays empty.
			System.Collections.Hashtable result = new System.Collections.Hashtable();
                        return result;
		}

    }
}
