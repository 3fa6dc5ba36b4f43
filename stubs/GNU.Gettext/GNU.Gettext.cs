// Stands in for GNU gettext's C# library (GNU.Gettext.dll): the resource sets the translation
// classes derive from, and the manager that finds them by base name and culture.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GNU.Gettext
{
    public class GettextResourceSet : ResourceSet
    {
        protected bool TableInitialized;

        public GettextResourceSet() { }

        public virtual string PluralForms { get { return "nplurals=2; plural=(n != 1);"; } }

        protected override void ReadResources() { }

        // null when untranslated; an empty text counts as untranslated
        public override string GetString(string msgid)
        {
            ReadResources();
            object v = Table[msgid];
            string[] forms = v as string[];
            return NullIfEmpty(forms != null ? forms[0] : v as string);
        }

        public virtual string GetPluralString(string msgid, string msgidPlural, long n)
        {
            ReadResources();
            object v = Table[msgid];
            string[] forms = v as string[];
            if (forms == null)
                return NullIfEmpty(v as string);
            string e = PluralForms;
            int p = 0;
            e = e.Substring(e.IndexOf("plural=") + 7).Replace(" ", "");
            long i = Cond(e, ref p, n);
            return NullIfEmpty(forms[i >= 0 && i < forms.Length ? i : 0]);
        }

        static string NullIfEmpty(string s) { return s == "" ? null : s; }

        // C-style plural expression: ?:, || && == != < > <= >= %, !, parentheses, n and integers
        static readonly string[][] Ops = { new[] { "||" }, new[] { "&&" }, new[] { "==", "!=" }, new[] { "<=", ">=", "<", ">" }, new[] { "%" } };

        static long Cond(string e, ref int p, long n)
        {
            long c = Binary(e, ref p, n, 0);
            if (p >= e.Length || e[p] != '?')
                return c;
            p++;
            long a = Cond(e, ref p, n);
            p++;
            long b = Cond(e, ref p, n);
            return c != 0 ? a : b;
        }

        static long Binary(string e, ref int p, long n, int level)
        {
            if (level == Ops.Length)
                return Unary(e, ref p, n);
            long a = Binary(e, ref p, n, level + 1);
            for (;;)
            {
                int at = p;
                string op = Array.Find(Ops[level], o => string.CompareOrdinal(e, at, o, 0, o.Length) == 0);
                if (op == null)
                    return a;
                p += op.Length;
                long b = Binary(e, ref p, n, level + 1);
                bool r;
                switch (op)
                {
                    case "||": r = a != 0 || b != 0; break;
                    case "&&": r = a != 0 && b != 0; break;
                    case "==": r = a == b; break;
                    case "!=": r = a != b; break;
                    case "<=": r = a <= b; break;
                    case ">=": r = a >= b; break;
                    case "<": r = a < b; break;
                    case ">": r = a > b; break;
                    default: a %= b; continue;
                }
                a = r ? 1 : 0;
            }
        }

        static long Unary(string e, ref int p, long n)
        {
            char c = e[p++];
            if (c == '!')
                return Unary(e, ref p, n) == 0 ? 1 : 0;
            if (c == 'n')
                return n;
            if (c == '(')
            {
                long v = Cond(e, ref p, n);
                p++;
                return v;
            }
            int start = p - 1;
            while (p < e.Length && char.IsDigit(e[p]))
                p++;
            return long.Parse(e.Substring(start, p - start), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Unlike GNU gettext's GettextResourceManager, which derives from ResourceManager and loads
    /// satellite assemblies per culture, this stub is a plain class and searches only the
    /// assemblies already loaded into the current app domain.
    /// </summary>
    public class GettextResourceManager
    {
        readonly string baseName;
        readonly Hashtable sets = new Hashtable();

        public GettextResourceManager(string baseName) { this.baseName = baseName; }

        public virtual string GetString(string msgid)
        {
            return GetString(msgid, CultureInfo.CurrentUICulture);
        }

        public virtual string GetString(string msgid, CultureInfo culture)
        {
            return Lookup(culture, rs => rs.GetString(msgid)) ?? msgid;
        }

        public virtual string GetPluralString(string msgid, string msgidPlural, long n)
        {
            return GetPluralString(msgid, msgidPlural, n, CultureInfo.CurrentUICulture);
        }

        public virtual string GetPluralString(string msgid, string msgidPlural, long n, CultureInfo culture)
        {
            return Lookup(culture, rs => rs.GetPluralString(msgid, msgidPlural, n)) ?? (n == 1 ? msgid : msgidPlural);
        }

        public string GetPluralStringFmt(string msgid, string msgidPlural, long n)
        {
            return string.Format(GetPluralString(msgid, msgidPlural, n), n);
        }

        // The culture, then its parents, until one answers.
        string Lookup(CultureInfo culture, Func<GettextResourceSet, string> get)
        {
            for (CultureInfo c = culture ?? CultureInfo.CurrentUICulture; c.Name != ""; c = c.Parent)
            {
                GettextResourceSet rs = ResourceSetOf(c);
                string s = rs == null ? null : get(rs);
                if (s != null)
                    return s;
            }
            return null;
        }

        // Base name B and culture xx-YY give class B.B_xx_YY; a name that is no plain identifier
        // gets the prefix __UESCAPED__ and each other character as _uXXXX.
        GettextResourceSet ResourceSetOf(CultureInfo c)
        {
            string plain = (baseName + "_" + c.Name).Replace('-', '_'), escaped = "";
            foreach (char ch in plain)
                escaped += char.IsLetterOrDigit(ch) || ch == '_' ? ch.ToString() : "_u" + ((int)ch).ToString("x4");
            string name = baseName + "." + (escaped == plain ? plain : "__UESCAPED__" + escaped);
            lock (sets)
            {
                if (sets[name] == null)
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type t = a.GetType(name);
                        if (t != null)
                        {
                            sets[name] = Activator.CreateInstance(t);
                            break;
                        }
                    }
                return (GettextResourceSet)sets[name];
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GettextResourcesAttribute : Attribute { }
}
