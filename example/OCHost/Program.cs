// Example host: does the Ultimus server's part, which is not rebuilt here. It creates a CustomOC.OCSync and
// calls the member of the UltimusCustomOC interfaces named by its first argument with the remaining arguments
// (the word null passes null), then prints the return value and each out value by name.
using System;
using System.Linq;
using System.Reflection;
using UltimusCustomOC;

namespace OCHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            object objOC = new CustomOC.OCSync();
            MethodInfo objMethod = new[] { typeof(IUltimusCustomOC), typeof(IUltimusCustomOC2), typeof(IUltimusCustomOC3) }
                .SelectMany(t => t.GetMethods()).Single(m => m.Name == args[0]);
            ParameterInfo[] objParams = objMethod.GetParameters();
            object[] objArgs = new object[objParams.Length];
            int nArg = 1;
            foreach (ParameterInfo p in objParams.Where(p => !p.IsOut))
            {
                string strArg = args[nArg++];
                objArgs[p.Position] = strArg == "null" ? null : Convert.ChangeType(strArg, p.ParameterType);
            }

            object objResult = objMethod.Invoke(objOC, objArgs);
            if (objMethod.ReturnType != typeof(void))
                Console.WriteLine("return: " + Show(objResult));
            foreach (ParameterInfo p in objParams.Where(p => p.IsOut))
                Console.WriteLine(p.Name + ": " + Show(objArgs[p.Position]));
        }

        private static string Show(object objValue)
        {
            if (objValue == null)
                return "null";
            if (objValue is Array objArray)
                return "[" + string.Join(", ", objArray.Cast<object>()) + "]";
            return objValue.ToString();
        }
    }
}
