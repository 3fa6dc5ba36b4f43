using System;

namespace Norvelin.Formats.OR {
    
    [global::System.Serializable(), 
     global::System.ComponentModel.DesignerCategory("code"), 
     global::System.Diagnostics.DebuggerNonUserCodeAttribute(), 
     global::System.Runtime.CompilerServices.CompilerGenerated(), 
     global::GNU.Gettext.GettextResources()]
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_qps_ploc : global::GNU.Gettext.GettextResourceSet {
        #region Constructors
        
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_qps_ploc() : 
                base() {
        }
        #endregion
        
        #region Properties
        
        public override string PluralForms {
            get {
                return "nplurals=2; plural=(n != 1);";
            }
        }
        #endregion
        
        #region Methods
        
        protected override void ReadResources() {
            global::System.Collections.Hashtable table;
            if ((this.TableInitialized == false)) {
                lock (this) {
                    if ((this.TableInitialized == false)) {
                        if ((base.Table == null)) {
                            base.Table = new global::System.Collections.Hashtable();
                        }
                        table = base.Table;
                        table.Add("Start time: {0}", "[§ƭářƭ ƭï₥è: {0} !!!]");
                        this.TableInitialized = true;
                    }
                }
            }
        }

        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable msgidPluralTable = new global::System.Collections.Hashtable();
            return msgidPluralTable;
        }
        #endregion
    }
}
