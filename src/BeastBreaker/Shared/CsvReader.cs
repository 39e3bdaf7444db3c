/*
 * Parses CSV text into rows keyed by the header names taken from the first line. Read walks the
 * rest of the text one character at a time and builds each field in a StringBuilder. It hands each
 * field to a CsvRow, which stores columns in a dictionary and serves them by header name.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace BeastBreaker.Shared
{
    public class CsvRow
    {
        /// <summary>
        /// Counts data rows starting at 1, not physical lines in the text, since a quoted field may
        /// span lines.
        /// </summary>
        public int lineNumber { get; }

        private Dictionary<string, string> columns = new Dictionary<string, string>();
        public int columnCount => columns.Count;

        public CsvRow( int lineNumber )
        {
            this.lineNumber = lineNumber;
        }

        public void AddColumn( string key, string value )
        {
            // Dictionary.Add throws on a repeated key, so a header line with duplicate names makes
            // Read fail.
            columns.Add( key, value );
        }

        public string GetColumn( string key )
        {
            if( columns.TryGetValue( key, out string value ) ) {
                return value;
            }

            // A missing column logs a warning and yields an empty string. TryGetColumn checks
            // without the warning.
            Debug.LogWarning( $"Column {key} does not exist!" );
            return string.Empty;
        }

        public IEnumerable<string> GetAllColumnValues()
        {
            return columns.Values;
        }

        public bool TryGetColumn( string key, out string value )
        {
            return columns.TryGetValue( key, out value );
        }
    }

    public class CsvReader
    {
        static readonly char[] TRIM_CHARS = new char[] { ' ' };

        public static List<CsvRow> Read( string csvData )
        {
            List<CsvRow> rows = new List<CsvRow>();
            List<string> keys = new List<string>();

            StringReader reader = new StringReader( csvData );
            StringBuilder builder = new StringBuilder();

            // Header names are split on commas with no quote handling or trimming.
            string[] splitKeys = reader.ReadLine().Split( ',' );
            keys.AddRange( splitKeys );

            int characterCode;
            int columnIndex = 0;
            CsvRow row = new CsvRow( 1 );
            bool quotedBlock = false;
            while( ( characterCode = reader.Read() ) != -1 ) {
                char character = (char)characterCode;

                if( quotedBlock ) {
                    // Inside quotes, a doubled quote writes one literal quote and a single quote
                    // ends the block. Commas and line breaks are kept as text.
                    if( character == '\"' && reader.Peek() == '\"' ) {
                        builder.Append( (char)reader.Read() );
                    }
                    else if( character == '\"' ) {
                        quotedBlock = false;
                    }
                    else {
                        builder.Append( character );
                    }
                }
                else {
                    switch( character ) {
                        case '\r':
                            continue;

                        case '\n':
                        // A line break ends a field just like a comma. A row closes only after as
                        // many fields as there are headers, so a short line continues into the
                        // next one.
                        case ',':
                            // Trimming runs after unquoting, so spaces at the edges of a quoted
                            // value are removed too.
                            row.AddColumn( keys[columnIndex], builder.ToString().Trim( TRIM_CHARS ) );
                            builder.Clear();
                            columnIndex++;
                            if( columnIndex != keys.Count ) {
                                continue;
                            }

                            columnIndex = 0;

                            rows.Add( row );
                            row = new CsvRow( row.lineNumber + 1 );

                            continue;

                        // A quote opens a quoted block even in the middle of a field, so a"b,c"
                        // reads as the single field ab,c.
                        case '\"':
                            quotedBlock = true;
                            continue;
                    }

                    builder.Append( character );
                }
            }

            // Pads the last row: the pending text goes into the current column and later columns
            // get empty strings. With headers a,b and data 1,2, a line break, then 3, the final
            // row is a=3 with b empty.
            for( int i = columnIndex; i < keys.Count; i++ ) {
                row.AddColumn( keys[i], i == columnIndex ? builder.ToString().Trim( TRIM_CHARS ) : string.Empty );
            }

            // A trailing line break leaves columnIndex at 0 and the builder empty, so no blank row
            // is added.
            if( columnIndex > 0 || builder.Length > 0 ) {
                rows.Add( row );
            }

            return rows;
        }
    }
}
