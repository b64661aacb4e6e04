/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace UserInterface.Utilities
{
    internal class DateTimeUtil
    {
        public DateTimeUtil()
        {
        }

    } // eoc
} //eon
