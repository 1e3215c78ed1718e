// Plays ExcelDna's part for the worksheet functions of ZalbeVik_UDF: it fills the stand-in Excel
// application from a small file, finds the functions by their ExcelFunction attributes, calls the
// one named on the command line and prints what it returns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using ZalbeVik_UDF;

namespace UdfHost
{
    public static class Program
    {
        // Sheet1!A1, 'My sheet'!$A$1:$C$9 or A1:B2 (on the active sheet).
        private static readonly Regex ReferencePattern = new Regex(@"^(?:'?([^'!]+)'?!)?\$?([A-Za-z]{1,3})\$?(\d+)(?::\$?([A-Za-z]{1,3})\$?(\d+))?$");

        public static int Main(string[] args)
        {
            Dictionary<string, MethodInfo> functions = FindFunctions(typeof(UserDefinedFunctions).Assembly);
            if (args.Length < 2 || !functions.ContainsKey(args[1]))
            {
                Console.Error.WriteLine("usage: UdfHost <workbook.csv> <function> [arguments...]");
                Console.Error.WriteLine("functions: " + string.Join(", ", functions.Keys.OrderBy(k => k)));
                return 1;
            }
            Application application = LoadWorkbook(args[0]);
            ExcelDnaUtil.Application = application;

            MethodInfo function = functions[args[1]];
            ParameterInfo[] parameters = function.GetParameters();
            object[] values = new object[parameters.Length];
            try
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = ConvertArgument(parameters[i], i + 2 < args.Length ? args[i + 2] : null, application);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
            {
                // ExcelDna does not call a function whose argument cannot be converted.
                Console.WriteLine("#VALUE!");
                return 0;
            }
            catch (COMException)
            {
                Console.WriteLine("#REF!");
                return 0;
            }
            object result;
            try
            {
                result = function.Invoke(null, values);
            }
            catch (TargetInvocationException)
            {
                // ExcelDna shows a function's unhandled exception as #VALUE!.
                result = "#VALUE!";
            }
            Console.WriteLine(Convert.ToString(result, CultureInfo.CurrentCulture));
            return 0;
        }

        /// <summary>
        /// Public static methods that carry an ExcelFunction attribute, by their Excel name (the
        /// attribute's Name, else the method's name), without regard to case, as Excel does.
        /// </summary>
        private static Dictionary<string, MethodInfo> FindFunctions(Assembly assembly)
        {
            Dictionary<string, MethodInfo> functions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (Type type in assembly.GetExportedTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    ExcelFunctionAttribute attribute = method.GetCustomAttribute<ExcelFunctionAttribute>();
                    if (attribute != null)
                    {
                        functions[attribute.Name ?? method.Name] = method;
                    }
                }
            }
            return functions;
        }

        /// <summary>
        /// Converts one command-line argument as ExcelDna converts a worksheet argument: a
        /// reference becomes an ExcelReference where the parameter allows references (its values
        /// otherwise), numbers and TRUE/FALSE become double and bool, anything else text.
        /// </summary>
        private static object ConvertArgument(ParameterInfo parameter, string text, Application application)
        {
            if (text == null)
            {
                if (parameter.HasDefaultValue)
                {
                    return parameter.DefaultValue;
                }
                if (parameter.ParameterType == typeof(object))
                {
                    return ExcelMissing.Value;
                }
                return parameter.ParameterType == typeof(string) ? string.Empty : Activator.CreateInstance(parameter.ParameterType);
            }
            Type type = parameter.ParameterType;
            // A reference given for a string, number or bool passes its cell's value.
            ExcelReference valueReference = type != typeof(object) && !text.StartsWith("\"") ? ToReference(text, application) : null;
            if (valueReference != null)
            {
                object value = valueReference.GetValue();
                return value == null ? (type == typeof(string) ? string.Empty : Activator.CreateInstance(type)) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(string))
            {
                return text.Trim('"');
            }
            if (type == typeof(double))
            {
                return double.Parse(text, CultureInfo.InvariantCulture);
            }
            if (type == typeof(int))
            {
                return (int)Math.Round(double.Parse(text, CultureInfo.InvariantCulture));
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (text.StartsWith("\"") && text.EndsWith("\"") && text.Length > 1)
            {
                return text.Substring(1, text.Length - 2);
            }
            ExcelReference reference = ToReference(text, application);
            if (reference != null)
            {
                ExcelArgumentAttribute argument = parameter.GetCustomAttribute<ExcelArgumentAttribute>();
                return argument != null && argument.AllowReference ? reference : reference.GetValue();
            }
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            bool flag;
            if (bool.TryParse(text, out flag))
            {
                return flag;
            }
            return text;
        }

        private static ExcelReference ToReference(string text, Application application)
        {
            Match match = ReferencePattern.Match(text);
            if (!match.Success)
            {
                return null;
            }
            // A sheet that the workbook lacks makes Excel refuse the formula, as #REF!.
            Worksheet sheet = match.Groups[1].Success ? application.ActiveWorkbook.Worksheets[match.Groups[1].Value] : application.ActiveSheet;
            return new ExcelReference(sheet.Range[text.Substring(text.IndexOf('!') + 1)]);
        }

        /// <summary>
        /// The file holds "[Sheet name]" lines that start a sheet, comma-separated rows of cells
        /// (numbers, text, or formulas starting with "="), and "#name,Name,=Sheet!$A$1:$B$2" lines
        /// that define workbook names.
        /// </summary>
        private static Application LoadWorkbook(string path)
        {
            Application application = new Application();
            Workbook workbook = application.Workbooks.Add();
            Worksheet sheet = null;
            int row = 0;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    sheet = sheet == null ? (Worksheet)workbook.Worksheets[1] : (Worksheet)workbook.Worksheets.Add(After: sheet);
                    sheet.Name = line.Substring(1, line.Length - 2);
                    row = 0;
                    continue;
                }
                string[] cells = line.Split(',');
                if (cells[0] == "#name")
                {
                    workbook.Names.Add(cells[1], cells[2]);
                    continue;
                }
                row++;
                for (int column = 0; column < cells.Length; column++)
                {
                    Range cell = sheet.Cells[row, column + 1];
                    double number;
                    if (cells[column].StartsWith("="))
                    {
                        cell.Formula = cells[column];
                    }
                    else if (double.TryParse(cells[column], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        cell.Value = number;
                    }
                    else if (cells[column].Length > 0)
                    {
                        cell.Value = cells[column];
                    }
                }
            }
            ((Worksheet)workbook.Worksheets[1]).Activate();
            return application;
        }
    }
}
