using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using System.Linq;
using Quaratia.Platform;

namespace Quaratia.Tools
{
    internal static class CsvParser
    {
        /// <summary>
        /// Anchored with ^ so it only matches at the start of the remaining text, which is the
        /// current position.
        /// </summary>
        public static readonly Regex DEFAULT_FIELD_DELIMITER = new Regex('^' + AxPlatform.Features.SystemListSeparator );
        //Allow the normalized row delimiter to be any \r and/or \n length
        public static readonly Regex DEFAULT_ROW_DELIMITER = new Regex(@"^(\r\n|\n|\r)");

        //USES DEFAULT DELIMITERS
        public static ArrayList2D<string> Parse(string csv, Regex fieldDelimiter, Regex rowDelimiter)
        {
            // The tokenizer reads these static properties, so they must be set before GetTokenList
            // runs. A null argument falls back to the default.
            FieldDelimiter = fieldDelimiter ?? DEFAULT_FIELD_DELIMITER;
            RowDelimiter = rowDelimiter ?? DEFAULT_ROW_DELIMITER;

            char[] csvChar = csv.ToCharArray();

            // GetTokenList is a lazy iterator. Copying it into a list once lets the token sequence
            // be walked twice, first for the size and then for the values, without tokenizing the
            // text again.
            List<Token> tokens = new List<Token>( GetTokenList(csvChar) );
            
            int rows, cols;
            GetTableDimensions(tokens, out rows, out cols);
            
            ArrayList2D<string> result = new ArrayList2D<string>(rows, cols);

            SetTableValues(result, tokens);
            return result;
        }
        
        //USES DEFAULT ROW DELIMITER
        public static ArrayList2D<string> Parse(string csv, Regex fieldDelimiter)
        {
            return Parse(csv, fieldDelimiter, null);
        }
        
        //USES DEFAULT FIELD AND ROW DELIMITERS
        public static ArrayList2D<string> Parse(string csv)
        {
            return Parse(csv, null, null);
        }

        private static void SetTableValues(ArrayList2D<string> table, IEnumerable<Token> tokens)
        {
            // Zero out the results
             for (int r = 0; r < table.Rows; r++)
                for (int c = 0; c < table.Columns; c++)
                    table[r, c] = "";

            int currRow = 0, currCol = 0;

            foreach (var token in tokens)
            {
                switch (token._Type)
                {
                    case TokenType.Field:
                        table[currRow, currCol] = token._TokenText;
                        break;

                    case TokenType.FieldDelimiter:
                        currCol++;
                        break;

                    case TokenType.RowDelimiter:
                        currCol = 0;
                        currRow++;
                        break;
                }
            }
        }
        private static void GetTableDimensions(IEnumerable<Token> tokens, out int rows, out int cols)
        {
            // Counts start at 1, so empty input still gives a 1x1 table. A trailing row delimiter
            // adds one more empty row. For example, "a,b\nc\n" gives 3 rows and 2 columns.
            int colsSofar = 1;
            int colsInRow = 1;
            int rowsSofar = 1;

            foreach (var token in tokens)
            {
                switch (token._Type)
                {
                    //A field delimiter adds to this row's column count
                    case TokenType.FieldDelimiter:
                        colsInRow++;
                        colsSofar = Math.Max(colsSofar, colsInRow);
                        break;

                    // A row delimiter finishes a row so add to our row count and update col count
                    // reset col count to 1 because there will always be a row as long as there is data
                    case TokenType.RowDelimiter:
                        colsSofar = Math.Max(colsSofar, colsInRow);
                        colsInRow = 1;
                        rowsSofar++;
                        break;
                }
            }
            cols = colsSofar;
            rows = rowsSofar;
        }
        
        private static IEnumerable<Token> GetTokenList(char[] csvChar)
        {
            for (int currentIndex = 0; currentIndex < csvChar.Length; )
            {
                var token = GetToken(csvChar, ref currentIndex);
                // A null token means one blank was skipped. currentIndex has already moved, so the
                // loop still advances.
                if (token == null) continue;
                yield return token;
            }
        }
        
        private static Token GetToken(char[] csvChar, ref int currentIndex)
        {
            char c = csvChar[currentIndex];

            // Only the text from currentIndex onward is matched, so the ^-anchored delimiters test
            // exactly this position.
            string nextChars = new String(csvChar).Substring(currentIndex);

            Match fieldMatch = FieldDelimiter.Match(nextChars);
            Match rowMatch = RowDelimiter.Match(nextChars);

            // Allow extra spaces and tabs at the beginning of fields (need this for several 2007 csv files)
            // Since most of the time the extra whitespace we're trying to skip is in front of quoted strings this was a forced addition
            // Disclaimer: this may break if someone has a data file that depends on whitespace at the beginning of a token for a non-quoted string(?)
            if (!fieldMatch.Success && !rowMatch.Success && (c == '\t' || c == ' ' || c == '\0'))
            {
                currentIndex++;
                return null;
            }

            // Row delimiters are checked before quotes and field delimiters, so a line break at
            // this position always ends the row.
            if(rowMatch.Success)
            {
                currentIndex += rowMatch.Length;
                var token = new Token();
                token._Type = TokenType.RowDelimiter;
                return token;
            }

            // As soon as this is a string then we can't just check the next character
            if (c == '"')
            {
                currentIndex++;
                return ParseStringToken(csvChar, ref currentIndex);
            }

            if (fieldMatch.Success)
            {
                currentIndex += fieldMatch.Length;
                var token = new Token();
                token._Type = TokenType.FieldDelimiter;
                return token;
            }

            return ParseUnQuotedField(csvChar, ref currentIndex);
        }

        private static Token ParseStringToken(char[] csvChar, ref int currentIndex)
        {
            var chars = new List<Char>();

            while(true)
            {
                // If at the end of the string or the character following is not a quote
                if ((csvChar[currentIndex] == '"') && 
                    (currentIndex + 1 == csvChar.Length || (csvChar[currentIndex + 1] != '"')))
                {
                    currentIndex++;
                    var token = new Token();
                    token._Type = TokenType.Field;
                    token._TokenText = new String(chars.ToArray());
                    return token;
                }

                // If it is escaped quote then ... consume.
                if (csvChar[currentIndex] == '\"' && csvChar[currentIndex + 1] == '\"')
                {
                    currentIndex += 2;
                    chars.Add('\"');
                    continue;
                }

                chars.Add(csvChar[currentIndex++]);
            }
        }

        private static Token ParseUnQuotedField(char[] csvChar, ref int currentIndex)
        {
            var chars = new List<Char>();

            // The do-while always takes at least one character, so every call moves currentIndex
            // forward.
            do
            {
                chars.Add(csvChar[currentIndex++]);
            }
            while(currentIndex != csvChar.Length && !FieldDelimiter.Match(new String(csvChar).Substring(currentIndex)).Success && !RowDelimiter.Match(new String(csvChar).Substring(currentIndex)).Success);

            // Trim the space at the end, that's the only place where all we can handle that
            string result = new String(chars.ToArray()).Trim();

            var token = new Token();
            token._Type = TokenType.Field;
            token._TokenText = result;
            return token;
        }

        private enum TokenType
        {
            Field,
            FieldDelimiter,
            RowDelimiter
        }

        private class Token
        {
            public TokenType _Type = 0;
            public string _TokenText = null;
        }

        private static Regex FieldDelimiter { get; set; }
        private static Regex RowDelimiter { get; set; }
    }
}
