using System.Collections;
using System.Resources;
using GNU.Gettext;

/**
 * Localization data for language ru
 * (Russian).
 */

namespace NORVELIN.Settings {
public class __UESCAPED__NORVELIN_u002eSettings_ru : GettextResourceSet {
	/**
	 * The number of plurals for this locale, as well as the plural expression. 
	 */
	public override string PluralForms {
		get {
			// Three forms: index 0 for 1, 21, 101 but not 11; index 1 for 2-4, 22-24 but not
			// 12-14; index 2 for everything else, such as 0, 5, 11, 12 and 25.
			return "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);";
		}
	}

	/**
	 * The default constructor.
	 */
	public __UESCAPED__NORVELIN_u002eSettings_ru() : base () {
	}

	/**
	 * Read the resources into the internal table.
	 */
	protected override void ReadResources() {
		if (!TableInitialized) {
			lock(this) {
				// Second check inside the lock: another thread may have filled the table while
				// this one waited, and a second set of Add calls would throw on the duplicate
				// keys.
				if (!TableInitialized) {
					if (Table == null)
						Table = new Hashtable();
					Hashtable t = Table;
					t.Add("{0} requires and is modified by Shift", "\u0434\u043B\u044F \u043C\u043E\u0434\u0438\u0444\u0438\u043A\u0430\u0446\u0438\u0438 {0} \u043D\u0443\u0436\u0435\u043D Shift");
					t.Add("{0} requires and is modified by Control", "\u0434\u043B\u044F \u043C\u043E\u0434\u0438\u0444\u0438\u043A\u0430\u0446\u0438\u0438 {0} \u043D\u0443\u0436\u0435\u043D Control");
					t.Add("{0} requires and is modified by Alt", "\u0434\u043B\u044F \u043C\u043E\u0434\u0438\u0444\u0438\u043A\u0430\u0446\u0438\u0438 {0} \u043D\u0443\u0436\u0435\u043D Alt");
					// The translation moves {2} first; the placeholders keep their meaning, so
					// callers pass arguments in the same order.
					t.Add("{0} and {1} both match {2}", "{2} \u043E\u0434\u043D\u043E\u0432\u0440\u0435\u043C\u0435\u043D\u043D\u043E \u043D\u0430\u0437\u043D\u0430\u0447\u0435\u043D\u043E \u0434\u043B\u044F {0} \u0438 {1}");
					TableInitialized = true;
				}
			}
		}
	}

	/**
	 * The hashtable constructor for the plural forms.
	 */
	public static Hashtable GetMsgidPluralTable() {
		// No message here has plural forms, so the table stays empty.
		Hashtable t = new Hashtable();
		return t;
	}
}
}
