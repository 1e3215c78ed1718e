/*
 * Loads the first worksheet of an Excel file into an ExcelDataSet through ExcelDataReader. Each
 * row is read as trimmed strings, and rows whose cells are all empty are skipped. The first
 * remaining row becomes the header and the later ones become data rows, each keeping its worksheet
 * row number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExcelDataReader;

namespace RallaVik.Solutions.Provisioning.Utilities.Domain.Excel
{
    public static class ExcelFileHelper
    {
        /// <summary>
        /// Reads the first worksheet: its first non-empty row is the header, the later non-empty
        /// rows are the data.
        /// </summary>
        public static ExcelDataSet GetContents( string filePath )
        {
            if( !File.Exists( filePath ) )
            {
                throw new FileNotFoundException( $"File not found for '{filePath}' file path." );
            }

            var excelDataSet = new ExcelDataSet();
            // FileShare.ReadWrite lets the file be read while another program still has it open
            // for writing.
            using( var stream = File.Open( filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
            using( var reader = ExcelReaderFactory.CreateReader( stream ) )
            {
                var index = 0;
                while( reader.Read() )
                {
                    // Counted before the empty-row check, so skipped rows still advance the
                    // number: a header after two empty rows gets Index 3.
                    index++;
                    var cells = new List<string>();
                    for( var i = 0; i < reader.FieldCount; i++ )
                    {
                        // Empty cells become empty strings, so each row holds exactly FieldCount
                        // cells.
                        cells.Add( Convert.ToString( reader.GetValue( i ) )?.Trim() ?? string.Empty );
                    }

                    if( cells.All( string.IsNullOrEmpty ) )
                    {
                        continue;
                    }

                    if( excelDataSet.HeaderRow == null )
                    {
                        excelDataSet.HeaderRow = new ExcelRow( index, cells );
                    }
                    else
                    {
                        excelDataSet.ExcelDataRows.Add( new ExcelRow( index, cells ) );
                    }
                }
            }

            // Reached when every row was empty; the reader is already closed here.
            if( excelDataSet.HeaderRow == null )
            {
                throw new ArgumentException( $"The Excel file '{filePath}' has no header row." );
            }
            return excelDataSet;
        }
    }
}
