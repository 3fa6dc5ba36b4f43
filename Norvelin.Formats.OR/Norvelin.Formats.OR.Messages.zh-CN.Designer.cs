namespace Norvelin.Formats.OR {
    using System;
    
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_zh_CN : GNU.Gettext.GettextResourceSet {
        private System.Collections.Hashtable Translations;
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_zh_CN() {
        }
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            return new System.Collections.Hashtable();
        }
        private bool TableInitialized;
        override public String GetString(String msgid) {
            ReadResources();
            Object found = Translations[msgid];
            if (found is String)
                return (String)found;
            if (found is String[])
            {
                String[] foundArray = (String[])found;
                if (foundArray.Length > 0)
                    return foundArray[0];
            }
            return null;
        }        
        public override String GetPluralString(String msgid, String msgidPlural, long n)
        {
            ReadResources();
            Object found = Translations[msgid];
            if (found is String)
                return (String)found;
            if (found is String[])
            {
                String[] foundArray = (String[])found;
                if (foundArray.Length > 0)
                    return foundArray[n == 1 || foundArray.Length == 1 ? 0 : 1];
            }
            return null;
        }
        public override String PluralForms {
            get { return "nplurals=" + "1" + "; plural=" + "0" + ";"; }
        }
        protected override void ReadResources() {
            if (!TableInitialized) {
                lock (this) {
                    if (!TableInitialized) {
                        if (Translations == null) Translations = new System.Collections.Hashtable();
                        Translations.Add("Start time: {0}", "开始时间: {0}");
                        TableInitialized = true;
                    }
                }
            }
        }
    }
}
