/*
 * Carries a numeric error id and its message, both set through the constructor.
 */
namespace Fentetra.Domain
{
    public class Error
    {
        public int error_id { get; set; }
        public string error_message { get; set; }

        public Error(int id, string message)
        {
            error_id = id;
            error_message = message;
        }
    }
}
