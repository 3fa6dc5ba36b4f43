/*
 * Supplies Russian translations of key-binding conflict messages to GNU Gettext: ReadResources
 * fills the shared Table once, and PluralForms gives the three-form Russian plural rule.
 */
using System.Resources;
using System.Collections;
using GNU.Gettext;

namespace Norvelin.Simulation {
	public class __UESCAPED__Norvelin_u002eSimulation_ru : GettextResourceSet {
		
		public override string PluralForms {
			get {
				// For example, 21 gives form 0, 3 gives form 1, and both 11 and 12 give form 2.
				return "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);";
			}
		}
		
		protected override void ReadResources () {
			if (!TableInitialized) {
				lock (this) {
					// This second check keeps a waiting thread from refilling the table, since
					// Hashtable.Add throws on a duplicate key.
					if (!TableInitialized) {
						if ((this).Table == null)
							(this).Table = new Hashtable();
						Hashtable t = (this).Table;
						t.Add("{0} requires and is modified by Shift", "для модификации {0} нужен Shift");
						t.Add("{0} requires and is modified by Control", "для модификации {0} нужен Control");
						t.Add("{0} requires and is modified by Alt", "для модификации {0} нужен Alt");
						// The translation reorders the placeholders so that {2} comes first.
						t.Add("{0} and {1} both match {2}", "{2} одновременно назначено для {0} и {1}");
						TableInitialized = true;
					}
				}
			}
		}
		
		public static Hashtable GetMsgidPluralTable () {
			Hashtable t = new Hashtable();
			return t;
		}
	}
}
