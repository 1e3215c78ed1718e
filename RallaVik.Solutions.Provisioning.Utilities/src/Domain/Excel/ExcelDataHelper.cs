using System;
using System.Linq;
using RallaVik.Solutions.Provisioning.Interfaces;

namespace RallaVik.Solutions.Provisioning.Utilities.Domain.Excel
{
    public static class ExcelDataHelper
    {
        /// <summary>
        /// Each header cell names a document set property (case ignored); the cell below it gives
        /// the value; other columns are ignored.
        /// </summary>
        public static IDocumentSet GetDocumentSet( ExcelRow headerRow, ExcelRow dataRow )
        {
            var documentSet = new DocumentSet();
            var properties = typeof( DocumentSet ).GetProperties().Where( p => p.CanWrite && p.PropertyType == typeof( string ) ).ToList();
            for( var i = 0; i < headerRow.Cells.Count && i < dataRow.Cells.Count; i++ )
            {
                var property = properties.FirstOrDefault( p => p.Name.Equals( headerRow.Cells[i], StringComparison.OrdinalIgnoreCase ) );
                property?.SetValue( documentSet, dataRow.Cells[i] );
            }
            return documentSet;
        }
    }
}
