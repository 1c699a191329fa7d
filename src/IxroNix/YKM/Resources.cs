//*******************************************************************************************************
//隐藏的字符串资源：按编号取用，只返回编号本身
//*******************************************************************************************************
namespace IxroNix.YKM.Resources
{
    internal static class Strings
    {
        /// <summary>
        /// Returns the number's decimal text, so 12 gives "12".
        /// </summary>
        public static string GetString(int Num)
        {
            return Num.ToString();
        }
    }
}

namespace IxroNix.YKM.Messages
{
    internal static class ErrorMessages
    {
        /// <summary>
        /// Follows the same rule, so a message built from this carries only the numeric code.
        /// </summary>
        public static string GetMessage(int Num)
        {
            return Num.ToString();
        }
    }
}
