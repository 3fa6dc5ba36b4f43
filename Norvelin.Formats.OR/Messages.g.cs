using System.Collections;
using System.Resources;

namespace Norvelin.Formats.OR {
public class __UESCAPED__Norvelin_u002eFormats_u002eOR_ru : GNU.Gettext.GettextResourceSet {
	public __UESCAPED__Norvelin_u002eFormats_u002eOR_ru() : base() {
	}

	public override string PluralForms { get { return "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);"; } }

	protected override void ReadResources() {
		if (!TableInitialized) {
			lock(this)
			{
				if (!TableInitialized) {
					if (Table == null) Table = new Hashtable();
					Hashtable ht = Table;
					ht.Add(@"Start time: {0}", @"Время старта: {0}");
					TableInitialized = true;
				}
			}
		}
	}

	public static Hashtable GetMsgidPluralTable () {
		Hashtable ht = new Hashtable();
		return ht;
	}
}
} // namespace Norvelin.Formats.OR
