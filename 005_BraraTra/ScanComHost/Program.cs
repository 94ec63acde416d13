// Example host of ScanCom: a web page or CRM creates the object, calls one of its methods and reads the
// results of the last scan. This program does the same from its command line:
//   ScanComHost.exe <method> [argument ...]
// Arguments are converted to the method's parameter types: bool, int, Guid; a list of strings as
// "a,b,c"; a NameValueCollection as "key=value,key=value"; SharePointData as "Field=value;Field=value"
// (other keys, e.g. "s_Title=abc", go to its externalProperties). Missing optional arguments take
// their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;

using BraraTra;
using eDocDefinitions;

namespace ScanComHost
{
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: ScanComHost.exe <method> [argument ...]");
                return 1;
            }

            ScanCom scanCom = new ScanCom();
            // The name is matched case-sensitively against ScanCom's public instance methods only;
            // an unknown name ends the run with exit code 1.
            MethodInfo method = typeof(ScanCom).GetMethod(args[0], BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
            {
                Console.WriteLine("ScanCom has no method " + args[0]);
                return 1;
            }

            ParameterInfo[] pars = method.GetParameters();
            object[] values = new object[pars.Length];
            for (int i = 0; i < pars.Length; i++)
            {
                // args[0] is the method name, so parameter i takes args[i + 1]; with "Foo 5" and
                // Foo(int a, bool b = false) the values are {5, false}, and a missing argument
                // with no default becomes null.
                if (i + 1 < args.Length)
                    values[i] = ConvertArgument(args[i + 1], pars[i].ParameterType);
                else
                    values[i] = pars[i].HasDefaultValue ? pars[i].DefaultValue : null;
            }

            object result;
            try
            {
                result = method.Invoke(scanCom, values);
            }
            catch (TargetInvocationException ex)
            {
                // Invoke wraps exceptions thrown inside the method, so the inner exception's
                // message is the useful text.
                Console.WriteLine("Error: " + ex.InnerException.Message);
                return 1;
            }
            // Invoke returns null for a void method, so "(none)" is printed instead of "(null)".
            Console.WriteLine("Result: " + Describe(method.ReturnType == typeof(void) ? "(none)" : result));
            // Invoke copies the final values of ref and out parameters back into values, so these
            // lines show what the method set.
            for (int i = 0; i < pars.Length; i++)
                if (pars[i].ParameterType.IsByRef)
                    Console.WriteLine(pars[i].Name + ": " + Describe(values[i]));

            foreach (string name in new string[] { "ItemID", "SiteURL", "RootSiteURL", "ListID", "FileCheckedOut",
                "ServerRelatedDocURL", "FilesWasCreated", "MultipleFiles" })
            {
                string value;
                try
                {
                    value = (string)typeof(ScanCom).GetProperty(name).GetValue(scanCom, null);
                }
                catch (TargetInvocationException)
                {
                    // A getter that throws reaches here wrapped in TargetInvocationException and
                    // is shown as "(no scan)".
                    value = "(no scan)";
                }
                Console.WriteLine("getResult_" + name + ": " + value);
            }
            return 0;
        }

        static object ConvertArgument(string arg, Type type)
        {
            // A ref or out parameter gets null as input; its command-line argument is read past
            // but not used.
            if (type.IsByRef)
                return null;
            // Only "1" or "true" in any letter case give true; any other text gives false.
            if (type == typeof(bool))
                return arg == "1" || arg.ToLower() == "true";
            if (type == typeof(int))
                return int.Parse(arg);
            if (type == typeof(Guid))
                return new Guid(arg);
            if (type == typeof(List<string>))
                return new List<string>(arg.Split(','));
            if (type == typeof(NameValueCollection))
            {
                NameValueCollection nvc = new NameValueCollection();
                // Each pair splits at its first '=', so "a=1,b=x=y" gives a=1 and b="x=y"; a
                // repeated key keeps both values, and a pair with no '=' makes Substring throw.
                foreach (string pair in arg.Split(','))
                    nvc.Add(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1));
                return nvc;
            }
            if (type == typeof(SharePointData))
            {
                SharePointData spData = new SharePointData();
                foreach (string pair in arg.Split(';'))
                {
                    string key = pair.Substring(0, pair.IndexOf('='));
                    string value = pair.Substring(pair.IndexOf('=') + 1);
                    // GetField finds only public fields and matches the name case-sensitively; a
                    // key naming a public string field sets it, and any other key, such as s_Title
                    // in "FileName=a.pdf;s_Title=abc", goes to externalProperties.
                    FieldInfo field = typeof(SharePointData).GetField(key);
                    if (field != null && field.FieldType == typeof(string))
                        field.SetValue(spData, value);
                    else
                        spData.externalProperties[key] = value;
                }
                return spData;
            }
            // Any other parameter type receives the raw text.
            return arg;
        }

        static string Describe(object value)
        {
            if (value == null)
                return "(null)";
            if (value is SharePointData)
            {
                SharePointData spData = (SharePointData)value;
                return "SiteURL=" + spData.SiteURL + " ListId=" + spData.ListId + " FolderURL=" + spData.FolderURL + " FileName=" + spData.FileName + " Custom1=" + spData.Custom1;
            }
            // Strings are excluded because they enumerate as characters; a list of two
            // ResultDocument items prints as "2 item(s): <path>; <path>", and an empty one as "0
            // item(s)".
            if (value is IEnumerable && !(value is string))
            {
                List<string> items = new List<string>();
                foreach (object item in (IEnumerable)value)
                    items.Add(item is ResultDocument ? ((ResultDocument)item).FilePath : Describe(item));
                return items.Count + " item(s)" + (items.Count > 0 ? ": " + string.Join("; ", items.ToArray()) : "");
            }
            return value.ToString();
        }
    }
}
