/*
 * String extensions that split on the separators used in gateway replies and colour strings: '*'
 * between frame lists, ';' between frames, ':' between label and value, ',' between parameters,
 * '=' between key and value, and '|' between array elements.
 */
using System;
using System.Linq;

namespace DaliGatewayConfiguration.Common
{
    public static class SplitHelper
    {
        public static string[] DataFrameListSplit(this string source)
        {
            return source.Split('*');
        }
        public static string[] DataFrameSplit(this string source)
        {
            return source.Split(';');
        }

        public static string[] DataSplit(this string source)
        {
            return source.Split(':');
        }
        public static string[] ParameterSplit(this string source)
        {
            return source.Split(',');
        }
        public static string[] KeyValueSplit(this string source)
        {
            return source.Split('=');
        }
        public static string[] ArraySplit(this string source)
        {
            // A leading '|' gives an empty first element, so "|1|2|3" yields 4 parts; the colour
            // helpers rely on that count.
            return source.Split('|');
        }
        public static bool ParameterContains(this string source)
        {
            return source.Contains(',');
        }
    }
}
