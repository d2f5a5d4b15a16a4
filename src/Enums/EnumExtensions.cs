/*
 * Helpers that turn enum values into display or numeric text, and test or parse DeviceTypeEnum
 * values, where null or empty input means Nothing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using DaliGatewayConfiguration.Common;

namespace DaliGatewayConfiguration.Enums
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Passes the member's DescriptionAttribute text to LangHelper.Lang as a key; a member
        /// without the attribute returns its own name.
        /// </summary>
        public static string ToDescriptionString(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
            var language = attribute == null ? null : LangHelper.Lang(attribute.Description);
            return attribute == null ? value.ToString() : language;
        }

        /// <summary>
        /// Reads the value as DeviceTypeEnum and returns its number as text, e.g. a member worth 3
        /// gives "3"; null gives "".
        /// </summary>
        public static string IntToString(this Enum value)
        {
            if (value == null) return "";
            DeviceTypeEnum type = (DeviceTypeEnum)value;
            return ((int)type).ToString();
        }

        public static bool IsNullOrNothing(this DeviceTypeEnum? deviceType)
        {
            if (deviceType == null || deviceType == DeviceTypeEnum.Nothing)
            {
                return true;
            }
            return false;
        }

        public static bool IsNothing(this DeviceTypeEnum deviceType)
        {
            if (deviceType == DeviceTypeEnum.Nothing)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null or empty gives Nothing; other text goes through int.Parse, so non-numeric text
        /// throws and any number is cast unchecked.
        /// </summary>
        public static DeviceTypeEnum StringToEnum(this string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return DeviceTypeEnum.Nothing;
            }
            return (DeviceTypeEnum)int.Parse(type);
        }

    }
}
