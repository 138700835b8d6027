/*
 * Holds one user class's settings, read from a UserClass row, together with the functions that
 * class is allowed. Those functions come from a ClassFunctions table by matching ClassName, and
 * HasFunction answers permission checks against that list.
 */
using System.Collections.Generic;
using System.Linq;

namespace BlazorSystem.Server.Components
{
    public class UserClass
    {
        public string ClassName { get; set; } = "";
        public string ClassDescription { get; set; } = "";

        public string LimitString { get; set; } = "";

        /// <summary>
        /// Only the row constructor fills this list; after the parameterless constructor it stays
        /// empty, so HasFunction returns false for every name.
        /// </summary>
        List<ClassFunctions> functions = new List<ClassFunctions>();

        public UserClass()
        {

        }
        public UserClass(System.Data.DataRow UserClassRow, System.Data.DataTable ClassFunctionsTable)
        {
            ClassName = UserClassRow["ClassName"]?.ToString() ?? "";
            ClassDescription = UserClassRow["ClassDescription"]?.ToString() ?? "";
            IsStop = LANVONEX.工.转.ToBool(UserClassRow["IsStop"]);
            LimitString = UserClassRow["LimitString"]?.ToString() ?? "";
            PayPlan = LANVONEX.工.转.ToBool(UserClassRow["PayPlan"]);

            // Only rows whose Allow is set (1 or true) count, so denied functions never make HasFunction true.
            var rows = ClassFunctionsTable.Select($"ClassName = '{ClassName.Replace("'", "''")}'");

            if (rows != null && rows.Length > 0)
            {
                foreach (var row in rows)
                {
                    if (!LANVONEX.工.转.ToBool(row["Allow"])) continue;
                    ClassFunctions func = new ClassFunctions(row);
                    functions.Add(func);
                }
            }
        }

        public bool IsStop { get; set; }
        public bool PayPlan { get; set; }


        /// <summary>
        /// Names are compared with ordinary case-sensitive string equality, so Edit and edit count
        /// as different functions.
        /// </summary>
        public bool HasFunction(string functionName)
        {
            return functions.Where(f => f.FunctionName == functionName).Any();
        }
    }

}
