/*
 * Danish translations of two message formats, held in a gettext resource set whose table is filled
 * once on first read.
 */
using GNU.Gettext;
namespace Norvelin.Formats.OR
{
	public class __UESCAPED__Norvelin_u002eFormats_u002eOR_da : global::GNU.Gettext.GettextResourceSet 
	{
		public __UESCAPED__Norvelin_u002eFormats_u002eOR_da() 
		{
		}

		public override string PluralForms 
		{
			get 
			{
				// n of 1 selects form 0, and n of 3 selects form 1.
				return "nplurals=2; plural=(n != 1);";
			}
		}

		protected override void ReadResources() 
		{
			if (!TableInitialized) 
			{
				lock(this) 
				{
					// Rechecked under the lock so that a caller who waited skips the refill, since
					// Hashtable.Add throws on a repeated key.
					if (!TableInitialized) 
					{
						if (Table == null) 
						{
							Table = new System.Collections.Hashtable();
						}
						System.Collections.Hashtable result = Table;
						result.Add("Selected train: {0}", "Valgt tog: {0}");
						result.Add("Start time: {0}", "Start tid: {0}");
						TableInitialized = true;
					}
				}
			}
		}

		public static System.Collections.Hashtable GetMsgidPluralTable() 
		{
			// Empty, because no message here has plural forms.
			System.Collections.Hashtable msgidPluralTable = new System.Collections.Hashtable();
			return msgidPluralTable;
		}
	}
}
