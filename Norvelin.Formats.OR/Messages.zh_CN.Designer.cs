using System;

namespace Norvelin.Formats.OR {
    
    
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_zh_CN : GNU.Gettext.GettextResourceSet {
        
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_zh_CN() {
            }
    #region Plural forms
        public override String PluralForms {
            get {
                return "nplurals=1; plural=0;";
            }
        }
    #endregion
    #region ResourceSet methods
        // Read in all resources from the file and into our Hashtable.
        protected override void ReadResources() {
            if (!TableInitialized) {
                lock(this) {
                    if (!TableInitialized) {
                        if (Table == null) {
                            Table = new System.Collections.Hashtable();
                            }
                        System.Collections.Hashtable t = this.Table;
                        t.Add("Start time: {0}", "开始时间: {0}");

                        this.TableInitialized = true;
                    }
                }
            }
        }
    #endregion
        public static System.Collections.Hashtable GetMsgidPluralTable () {
            System.Collections.Hashtable t = new System.Collections.Hashtable ();
            return t;
        }
    }
}
