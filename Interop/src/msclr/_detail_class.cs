/*
 * _safe_false is null and _safe_true points to the shared dummy_string, so the two differ as null
 * versus non-null.
 */
namespace msclr
{
    internal struct _detail_class
    {
        public static string _safe_false = null;
        public static string _safe_true = _detail_class.dummy_struct.dummy_string;

        public struct dummy_struct
        {
            public static readonly string dummy_string = "";
        }
    }
}
