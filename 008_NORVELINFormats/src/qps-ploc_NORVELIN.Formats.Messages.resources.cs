namespace NORVELIN.Formats {
	public class NORVELIN_u002eFormats_qps_ploc : GNU.Gettext.GettextResourceSet {
		public NORVELIN_u002eFormats_qps_ploc() {}

		public override string PluralForms
		{
			get
			{
				// Two forms; n == 1 picks form 0, any other n (including 0) picks form 1.
				return "nplurals=2; plural=(n != 1);";
			}
		}

		protected override void ReadResources() {
			if (TableInitialized) {
				return;
			}
			// Lock plus a second TableInitialized check lets only one thread fill the table, since
			// Hashtable.Add throws on a duplicate key.
			lock (this) {
				if (TableInitialized) {
					return;
				}
				if (Table == null) {
					Table = new System.Collections.Hashtable();
				}
				System.Collections.Hashtable resources = Table;
				resources.Add("Start time: {0}", "[§ƭářƭ ƭï₥è: {0} !!!]");
				TableInitialized = true;
			}
		}

		public static System.Collections.Hashtable GetMsgidPluralTable() {
			System.Collections.Hashtable resources = new System.Collections.Hashtable();
			return resources;
		}
	}
}
