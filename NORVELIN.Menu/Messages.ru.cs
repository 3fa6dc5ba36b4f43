/*
 * Supplies Russian translations for menu messages as a gettext resource set. ReadResources fills a
 * table that maps English message ids to Russian text, and PluralForms gives the rule for choosing
 * among three plural forms.
 */
using System.Resources;
using System.Collections;
using GNU.Gettext;
namespace NORVELIN.Menu
{
	using System.Resources;
	using GNU.Gettext;
	
	public class __UESCAPED__NORVELIN_u002eMenu_ru : GettextResourceSet
	{
		public __UESCAPED__NORVELIN_u002eMenu_ru() : 
				base()
		{
		}
		
		public override string PluralForms
		{
			get
			{
				// For example, n=1 and n=21 give form 0, n=3 gives form 1, and n=11, n=12 and n=25
				// give form 2.
				return "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n" +
					"%100<12 || n%100>14) ? 1 : 2);";
			}
		}
		
		protected override void ReadResources()
		{
			if ((this.TableInitialized == false))
			{
				lock(this)
				{
					// Checked again inside the lock because a thread that waited for the lock
					// would otherwise add the keys a second time, and Hashtable.Add throws on a
					// duplicate key.
					if ((this.TableInitialized == false))
					{
						if ((this.Table == null))
						{
							this.Table = new System.Collections.Hashtable();
						}
						System.Collections.Hashtable temp = this.Table;
						temp.Add("- Explore Route -", "- Исследовать полигон без ограничений -");
						
						temp.Add("+ Explore in Activity Mode +", "+ Исследовать в режиме сценария +");
						
						temp.Add("Not same route:", "Не тот полигон:");
						
						temp.Add("load error:", "ошибка загрузки:");
						
						temp.Add("unnamed:", "безымянный:");
						
						temp.Add("missing:", "отсутствует:");
						
						temp.Add("Activity \'{0}\' is excluded.", "Сценарий \'{0}\' исключён.");
						
						temp.Add("- Any Locomotive -", "- Любой локомотив -");
						
						temp.Add("Locomotive \'{0}\' is excluded.", "Локомотив \'{0}\' исключён.");
						
						temp.Add("Start at: {0}", "Начало маршрута: {0}");
						
						temp.Add("Heading to: {0}", "Окончание маршрута: {0}");
						
						this.TableInitialized = true;
					}
				}
			}
		}
		
		public static System.Collections.Hashtable GetMsgidPluralTable()
		{
			System.Collections.Hashtable temp = new System.Collections.Hashtable();
			// This table is always empty, so none of these messages has a plural id.
			return temp;
		}
	}
}
