/*
 * Supplies Excel-side constants and one lazily created IConstantsExcel instance whose properties
 * reach the running Excel application and its helpers through
 * OfficeGlobals.Instance.PuOfficeApplication. Each property reads and casts on every access, so
 * nothing is cached and the values follow whichever application and workbook are current.
 */
using Excel = Microsoft.Office.Interop.Excel;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Interfaces;

namespace ZalbeVik.Model.Helpers
{
    class ConstantsExcel : IConstantsExcel
    {
        /// <summary>
        /// volatile makes a newly assigned instance visible to other threads that read Instance
        /// without taking the lock.
        /// </summary>
        private static volatile IConstantsExcel _instance;
        internal const string UDF = "ZalbeVik_UDF.xll";
        internal const string UDF_INTELLISENSE = "ZalbeVik_UDF_IntelliSense.xll";
        internal const string UDF_64 = "ZalbeVik_UDF64.xll";
        internal const string UDF_INTELLISENSE_64 = "ZalbeVik_UDF_IntelliSense64.xll";
        public const string ADVANCED_FUNCTIONS_URL = "https://support.example/solutions/articles/advanced-functions";
        public const int TEMPORARY_ROW_INDEX = 1;
        public const int TEMPORARY_COLUMN_INDEX = 11229;




        #region MultiThreadedSingleton with Double-Check Locking
        private static readonly object Lock = new object();
        public static IConstantsExcel Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        // The second check under the lock stops two threads that both saw null
                        // from each creating an instance.
                        if (_instance == null)
                        {
                            _instance = new ConstantsExcel();
                        }
                    }
                }

                return _instance;
            }
        }

        private ConstantsExcel()
        { }
        #endregion

        #region Properties
        public Microsoft.Office.Interop.Excel.Application Application
        {
            // These casts assume the Excel implementations, so a different PuOfficeApplication
            // type makes them throw InvalidCastException.
            get { return ((ApplicationExcel)OfficeGlobals.Instance.PuOfficeApplication).Application_Excel; }
        }

        public Excel.Worksheet ActiveSheet
        {
            // The cast to Worksheet throws if the active sheet is a chart sheet.
            get { return (Excel.Worksheet)Application.ActiveWorkbook.ActiveSheet; }
        }

        public UserSettingsManagerExcel UserSettingsManager
        {
            get
            {
                return (UserSettingsManagerExcel)(OfficeGlobals.Instance.PuOfficeApplication.UserSettingsManager);
            }
        }

        public OfficeColorHelperExcel ColorHelper
        {
            get { return (OfficeColorHelperExcel)OfficeGlobals.Instance.PuOfficeApplication.ColorHelper; }
        }

        public OfficeFontHelperExcel FontHelper
        {
            get { return (OfficeFontHelperExcel)OfficeGlobals.Instance.PuOfficeApplication.FontHelper; }
        }





        #endregion
    }
}
