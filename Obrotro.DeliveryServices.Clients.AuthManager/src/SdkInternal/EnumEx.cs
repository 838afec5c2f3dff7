using System;
using System.ComponentModel;
using System.Reflection;

namespace Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal
{
    /// <summary>
    /// Helpers that go between AuthManagerResult values, their numeric codes and their Description
    /// attribute text.
    /// </summary>
    class EnumEx
    {
        /// <summary>
        /// Gets the 'Description' text associated with the enumeration value.
        /// </summary>
        public static string GetEnumDescription(AuthManagerResult enumValue)
        {
            // Looks up the field named by the value; a value with no named member makes GetField
            // return null.
            DescriptionAttribute attribute = Attribute.GetCustomAttribute(
                typeof(AuthManagerResult).GetField(enumValue.ToString()),
                typeof(DescriptionAttribute)) as DescriptionAttribute;

            // An empty string means no Description attribute, and callers treat empty as "no
            // description".
            return attribute != null ? attribute.Description : "";
        }

        /// <summary>
        /// Converts the integer value to the AuthManagerResult enum equivalent or returns enumDefaultValue if
        /// there is no conversion possible.
        /// </summary>
        public static AuthManagerResult ConvertToAuthManagerResult(uint value, AuthManagerResult enumDefaultValue)
        {
            // A value that is not a declared member falls back to enumDefaultValue instead of
            // becoming an unnamed enum value.
            return Enum.IsDefined(typeof(AuthManagerResult), value) ? (AuthManagerResult)value : enumDefaultValue;
        }
    }
}
